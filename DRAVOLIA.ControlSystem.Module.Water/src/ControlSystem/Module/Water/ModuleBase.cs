/*
 * Registers the water module with Prism under the name "Water" and exports it through MEF as
 * ModuleBase. Its initialization has an empty body.
 */
using DRAVOLIA.ControlSystem.Core.Modularity;
using Prism.Modularity;
using Prism.Mef.Modularity;


namespace DRAVOLIA.ControlSystem.Module.Water
{
    [Module(ModuleName = MODULE_NAME)]
    [ModuleExport(MODULE_NAME, typeof(ModuleBase))]
    public class ModuleBase : ControlSystemModule
    {

        public const string MODULE_NAME = "Water";

        /// <summary>
        /// Returns the same constant used in both attributes, so the reported name and the exported
        /// name stay in step.
        /// </summary>
        public override string ModuleName
        {
            get { return MODULE_NAME; }
        }



        public override void InitializeModule()
        {
        }
    }
}
