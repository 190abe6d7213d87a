/*
 * Checks the database-backed material and start-configuration services of the shared container.
 * Where a test reads data back, it does so through a newly built service over the same
 * IDatabaseService, so a passing read shows the change reached storage and not only the first
 * service's memory. The last test builds its own service over an in-memory database, so it can
 * empty the list without touching the shared data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DRAVOLIA.ControlSystem.Core.Database;
using DRAVOLIA.ControlSystem.Core.Machine.StartConfig;
using DRAVOLIA.ControlSystem.Core.Material;
using DRAVOLIA.Geometry;
using Xunit;
using static DRAVOLIA.Tests.Core.CoreContainer;

namespace DRAVOLIA.Tests.Core
{
    [Collection(COLLECTION)]
    public class DataTests
    {
        [Fact]
        public void MaterialsAreSeededAddedEditedAndDeleted()
        {
            var materials = Get<IMaterialService>();
            // The GUID suffix keeps the name unique, because every test in the collection shares
            // one database.
            var material = new MaterialDefinition { Name = "Material" + Guid.NewGuid(), Machinability = 100 };

            materials.AddMaterial(material);
            // This edit comes after AddMaterial, yet the new service must read 250, so changes to
            // the added object have to reach storage without another call.
            material.Machinability = 250;
            var stored = new MaterialService(Get<IDatabaseService>()).Materials;
            Assert.Contains(stored, m => m.Name == "Wood");
            Assert.Equal(250, stored.Single(m => m.Name == material.Name).Machinability);
            materials.DeleteMaterial(material);
            Assert.DoesNotContain(new MaterialService(Get<IDatabaseService>()).Materials, m => m.Name == material.Name);
        }

        [Fact]
        public void StartPointsAreAddedDeletedRenumberedAndTheCurrentOneFollows()
        {
            var startPoints = Get<IStartConfigurationService>();
            var current = Get<ICurrentStartConfigurationService>();
            var first = startPoints.Configurations.First();
            var changes = new List<CurrentStartConfigurationChangedEvent>();

            using (Listen(changes))
            {
                var added = new StartConfiguration(new Vector3(10, 20, 0), Angle.FromDeg(90));
                startPoints.AddConfiguration(added);
                Assert.Equal(startPoints.Configurations.Count - 1, added.Index);
                // Making the first configuration current before deleting it forces the service to
                // choose a new current one. The asserts expect that to be the new first entry and
                // to appear in the last change event.
                current.Current = first;
                startPoints.DeleteConfiguration(first);
            }

            Assert.Same(startPoints.Configurations.First(), current.Current);
            Assert.Same(current.Current, changes.Last().CurrentConfiguration);
            // After the delete the indices must run 0, 1, 2 and so on, with no gap where the first
            // entry was.
            Assert.Equal(Enumerable.Range(0, startPoints.Configurations.Count), startPoints.Configurations.Select(c => c.Index));
        }

        [Fact]
        public void TheLastStartPointCannotBeDeleted()
        {
            var startPoints = new StartConfigurationService(new InMemoryDatabaseService());
            // Deletes from the end until one entry is left; deleting that last one must throw
            // rather than empty the list.
            while (startPoints.Configurations.Count > 1)
                startPoints.DeleteConfiguration(startPoints.Configurations.Last());

            Assert.Throws<InvalidOperationException>(() => startPoints.DeleteConfiguration(startPoints.Configurations.Single()));
        }
    }
}
