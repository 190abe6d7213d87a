/*
 * One shared MEF part whose list receives every exported ControlSystemModule and is refilled on
 * recomposition. LoadedModules wraps that live list read-only, so callers see later changes.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Collections.ObjectModel;
using DRAVOLIA.ControlSystem.Core.Di;

namespace DRAVOLIA.ControlSystem.Core.Modularity
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    [Export]
    public class ModuleManager
    {
        [ImportMany(AllowRecomposition = true)]
        private readonly IList<ControlSystemModule> loadedModules = new List<ControlSystemModule>();

        public IReadOnlyCollection<ControlSystemModule> LoadedModules => new ReadOnlyCollection<ControlSystemModule>(loadedModules);
    }
}
