using System;
using System.IO;

namespace Synoro.Products.Common
{
    /// <summary>
    /// Base of a product's planner settings: the optimizer's run time and where its program lies.
    /// </summary>
    public abstract class AbstractPlannerSettings
    {
        /// <summary>
        /// The optimizer's run time in the units the optimizer wrapper turns into its timeout
        /// (default 10).
        /// </summary>
        public int Runtime { get; set; } = 10;

        protected AbstractPlannerSettings()
        {
            SetDefaults();
        }

        /// <summary>
        /// Copies the common settings of other; a null other leaves the defaults.
        /// </summary>
        protected AbstractPlannerSettings(AbstractPlannerSettings other) : this()
        {
            if (other != null)
            {
                Runtime = other.Runtime;
            }
        }

        /// <summary>
        /// The product's program id.
        /// </summary>
        protected abstract string GetProgramGUID();

        /// <summary>
        /// The full path of the optimizer program the wrapper starts.
        /// </summary>
        public abstract string GetOptimizerExe();

        /// <summary>
        /// Sets the product's own settings to their defaults; called on construction.
        /// </summary>
        protected abstract void SetDefaults();

        /// <summary>
        /// The folder the product's assembly was loaded from (its code base, not a shadow copy).
        /// </summary>
        protected string GetAssemblyDirectory()
        {
            return Path.GetDirectoryName(new Uri(GetType().Assembly.CodeBase).LocalPath);
        }
    }
}
