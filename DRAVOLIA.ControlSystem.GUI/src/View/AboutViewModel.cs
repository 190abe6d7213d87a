/*
 * Exposes the modules that the module manager reports as loaded, for binding in the about window;
 * the container creates it through the importing constructor.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using DRAVOLIA.ControlSystem.Core.Modularity;

namespace DRAVOLIA.ControlSystem.GUI.View
{
    
    [Export]
    public class AboutViewModel {

        private readonly ModuleManager moduleManager;
        public IEnumerable<ControlSystemModule> Modules { get; }

        [ImportingConstructor]
        public AboutViewModel(ModuleManager moduleManager)
        {
            this.moduleManager = moduleManager;
            Modules = moduleManager.LoadedModules;
        }
    }
}
