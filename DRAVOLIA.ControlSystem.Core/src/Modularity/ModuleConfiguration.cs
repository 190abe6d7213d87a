/*
 * Entity holding a module's name and enabled flag; the setters are internal and assign through
 * Entity's SetProperty.
 */
using DRAVOLIA.ControlSystem.Core.Database;

namespace DRAVOLIA.ControlSystem.Core.Modularity
{
    public class ModuleConfiguration : Entity
    {
        private string name;
        private bool enabled;

        public string Name { get => name; internal set => SetProperty(ref name, value); }
        public bool Enabled { get => enabled; internal set => SetProperty(ref enabled, value); }
    }
}
