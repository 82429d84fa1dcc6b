// Stand-in for Office's core types (office.dll, Microsoft.Office.Core), which are not served here:
// the base interface of the embedded COM types in synoro.Common, the ribbon interfaces and the enumerations the callers use.
namespace Microsoft.Office.Core
{
    /// <summary>
    /// Base of the embedded Office COM interfaces (COMAddIn, COMAddIns, LanguageSettings); none of its
    /// members is called.
    /// </summary>
    public interface _IMsoDispObj
    {
    }

    /// <summary>
    /// Horizontal alignment; the callers compare the centre value with the constant -4108.
    /// </summary>
    public enum XlHAlign
    {
        xlHAlignCenter = -4108
    }

    /// <summary>
    /// Vertical alignment; the callers compare the centre value with the constant -4108.
    /// </summary>
    public enum XlVAlign
    {
        xlVAlignCenter = -4108
    }

    /// <summary>
    /// Where a task pane is docked.
    /// </summary>
    public enum MsoCTPDockPosition
    {
        msoCTPDockPositionLeft,
        msoCTPDockPositionTop,
        msoCTPDockPositionRight,
        msoCTPDockPositionBottom,
        msoCTPDockPositionFloating
    }

    /// <summary>
    /// The control of a ribbon that called back the add-in.
    /// </summary>
    public interface IRibbonControl
    {
        string Id { get; }
    }

    /// <summary>
    /// An add-in's ribbon: the host asks it for the ribbon's markup and calls back the methods
    /// the markup names.
    /// </summary>
    public interface IRibbonExtensibility
    {
        string GetCustomUI(string RibbonID);
    }
}
