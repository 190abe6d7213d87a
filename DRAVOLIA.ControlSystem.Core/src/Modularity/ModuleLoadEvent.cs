/*
 * Event describing one module load: the ModuleInfo, the ControlSystemModule and an Exception, all
 * fixed at construction and read-only afterwards.
 */
using System;
using Prism.Modularity;
using DRAVOLIA.ControlSystem.Core.Event;

namespace DRAVOLIA.ControlSystem.Core.Modularity
{
    public class ModuleLoadEvent : EventBase
    {
        public ModuleInfo ModuleInfo { get; }
        public ControlSystemModule Module { get; }
        public Exception Exception { get; }

        public ModuleLoadEvent(ModuleInfo moduleInfo, ControlSystemModule module, Exception exception)
        {
            ModuleInfo = moduleInfo;
            Module = module;
            Exception = exception;
        }
    }
}
