/*
 * Shared MEF service over the material records held through the database layer, exposing them
 * read-only as Materials. Add, delete and update each write an info log line and then pass the
 * material to the EntityService base. On construction it installs an auto-save handler over the
 * entity collection that calls UpdateEntity, then seeds the built-in materials if no material
 * exists yet.
 */
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using DRAVOLIA.ControlSystem.Core.Database;
using DRAVOLIA.ControlSystem.Core.Logging;

namespace DRAVOLIA.ControlSystem.Core.Material
{

    [Export(typeof(IMaterialService))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class MaterialService : EntityService<MaterialDefinition>, IMaterialService
    {
        public ReadOnlyObservableCollection<MaterialDefinition> Materials => Entities;

        [ImportingConstructor]
        public MaterialService(IDatabaseService databaseService)
            : base(databaseService)
        {
            // Created before Init, so the handler already exists when the seed materials are
            // added.
            changeTracker = new AutoSaveEntityHandler<MaterialDefinition>(Entities, UpdateEntity);
            Init();
        }

        private void Init()
        {
            // here we could add all basic/initial materials
            if (!Materials.Any())
            {
                // Seeding runs only on an empty store, so deleting some built-in materials doesn't
                // bring them back on the next start, while deleting all of them does.
                AddEntityRange(BasicMaterialDatabase.GetBasicMaterials());
            }
        }

        public void AddMaterial(MaterialDefinition material)
        {
            LoggingUtils.Log(new LogEntry
            {
                Severity = Severity.Info,
                Source = LogSource.Application(),
                Description = $"Adding material [{material.Name}]"
            });
            AddEntity(material);
        }

        public void DeleteMaterial(MaterialDefinition material)
        {
            LoggingUtils.Log(new LogEntry
            {
                Severity = Severity.Info,
                Source = LogSource.Application(),
                Description = $"Deleting material [{material.Name}]"
            });
            DeleteEntity(material);
        }

        /// <summary>
        /// Runs for updates the auto-save handler passes in as well as for direct calls, logging
        /// before the base update.
        /// </summary>
        protected override void UpdateEntity(MaterialDefinition material)
        {
            LoggingUtils.Log(new LogEntry
            {
                Severity = Severity.Info,
                Source = LogSource.Application(),
                Description = $"Updating material [{material.Name}]"
            });
            base.UpdateEntity(material);
        }
    }
}
