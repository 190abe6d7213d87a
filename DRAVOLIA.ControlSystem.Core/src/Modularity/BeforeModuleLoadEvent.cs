/*
 * Event carrying the module about to load; any handler may call CancelLoadOfModule, which sets
 * ModuleLoadCancelled to true, and nothing here resets it.
 */
using Prism.Modularity;
using DRAVOLIA.ControlSystem.Core.Event;

namespace DRAVOLIA.ControlSystem.Core.Modularity
{
    internal class BeforeModuleLoadEvent : EventBase
    {
        public ModuleInfo ModuleInfo { get; }
        public bool ModuleLoadCancelled { get; private set; } = false;

        public BeforeModuleLoadEvent(ModuleInfo moduleInfo)
        {
            ModuleInfo = moduleInfo;
        }

        internal void CancelLoadOfModule()
        {
            ModuleLoadCancelled = true;
        }
    }
}
