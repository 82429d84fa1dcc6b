using System.Collections.Generic;

namespace Synoro.Products.PackagingManager
{
    /// <summary>
    /// The objectives of a workbook with their importance.
    /// </summary>
    public class ObjectivesContainer
    {
        public List<ObjectiveItem> Items { get; } = new List<ObjectiveItem>();
    }

    /// <summary>
    /// One objective; its name is the TemplateKeys member that labels it.
    /// </summary>
    public class ObjectiveItem
    {
        public string ObjectiveName { get; set; }
        public double Importance { get; set; }
        public bool Visible { get; set; } = true;
    }
}
