using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using DRAVOLIA.Util;

namespace DRAVOLIA.ControlSystem.Core.Lifecycle {
    [Export]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class StartupProvider {
        private readonly CompositionContainer container;

        /// <summary>
        /// Holds the auto-created objects, since the event dispatcher holds listeners only weakly.
        /// </summary>
        private readonly List<object> autoCreatedObjects = new List<object>();

        [ImportingConstructor]
        public StartupProvider(CompositionContainer container) {
            this.container = container;
        }

        /// <summary>
        /// Creates every [AutoCreate] part the container knows now; parts created before are
        /// shared and come back as they are.
        /// </summary>
        public void CreateAutoCreateObjects() {
            var objects = container.GetExportedValues<object>(AutoCreateAttribute.CONTRACT_NAME).ToList();
            autoCreatedObjects.Clear();
            autoCreatedObjects.AddRange(objects);
        }

        /// <summary>
        /// Runs the IOnStartup exports that list the phase.
        /// </summary>
        public void ExecutePhase(StartupPhase phase) {
            container.GetExportedValues<IOnStartup>().Where(s => s.StartupPhases.Contains(phase)).ForEach(s => s.OnStartup(phase));
        }
    }
}
