namespace DRAVOLIA.ControlSystem.Module.Example
{
    using DRAVOLIA.ControlSystem.Core.Modularity;
    using Prism.Mef.Modularity;
    using Prism.Modularity;

    /// <summary>
    /// Represents the Example module.
    /// </summary>
    [Module(ModuleName = MODULE_NAME)]
    [ModuleExport(MODULE_NAME, typeof(ModuleBase))]
    public class ModuleBase : ControlSystemModule
    {
        /// <summary>
        /// The module name constant.
        /// </summary>
        public const string MODULE_NAME = "Example";

        /// <summary>
        /// The module name.
        /// </summary>
        public override string ModuleName
        {
            // Returns the same constant used by the Module and ModuleExport attributes, so the
            // overridden name and the registered name stay equal.
            get { return MODULE_NAME; }
        }

        /// <summary>
        /// Initializes the module.
        /// </summary>
        public override void InitializeModule()
        {
            
        }
    }
}
