/*
 * Abstract implementation of the section factory interface that returns null for both the section
 * name and the created section, so only a subclass can be instantiated.
 */
namespace DRAVOLIA.ControlSystem.Core.Cnc.Configuration
{
    internal abstract class CncConfigurationSectionFactoryContract : ICncConfigurationSectionFactory
    {
        public string SectionName { get
            {
                return null;
            }
        }

        public CncProgramConfigurationSection CreateSection()
        {
            return null;
        }
    }
}
