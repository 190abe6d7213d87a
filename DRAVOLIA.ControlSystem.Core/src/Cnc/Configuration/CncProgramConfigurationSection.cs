/*
 * Base for configuration sections that store each property in the underlying ConfigurationElement
 * under the calling property's name, so a property calls GetProp or SetProp without naming itself.
 */
namespace DRAVOLIA.ControlSystem.Core.Cnc.Configuration
{
    using System.Configuration;
    using System.Runtime.CompilerServices;

    public abstract class CncProgramConfigurationSection : ConfigurationSection
    {
        public abstract string SectionName { get; }

        protected T GetProp<T>([CallerMemberName] string property = null)
        {
            return (T)base[property];
        }

        protected void SetProp(object value, [CallerMemberName] string property = null)
        {
            base[property] = value;
        }
    }
}
