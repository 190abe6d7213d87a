/*
 * Wraps an opened configuration file and the sections read from or added to it, and lets callers
 * look sections up by name or by type. The config may be null, as in Empty, and then Save only
 * clears RequiresConfiguration.
 */
namespace DRAVOLIA.ControlSystem.Core.Cnc.Configuration
{
    using DRAVOLIA.ControlSystem.Core.Cnc.Configuration.Basic;
    using System.Collections.Generic;
    using System.Configuration;
    using System.Linq;

    public class CncProgramConfiguration
    {
        public readonly Configuration config;

        internal CncProgramConfiguration(Configuration config, ISet<CncProgramConfigurationSection> sections)
        {
            this.config = config;
            // Copies the given set, so later changes to the caller's set do not alter Sections.
            this.Sections = new HashSet<CncProgramConfigurationSection>(sections);
        }

        public IReadOnlyCollection<CncProgramConfigurationSection> Sections { get; }

        public bool RequiresConfiguration { get; set; } = true;

        public BasicCncConfiguration BasicConfiguration => GetSection<BasicCncConfiguration>();

        public CncProgramConfigurationSection GetSection(string sectionName)
        {
            // SingleOrDefault returns null when no section has the name and throws when more than
            // one does.
            return this.Sections.SingleOrDefault((s) => s.SectionName == sectionName);
        }

        public T GetSection<T>() where T : CncProgramConfigurationSection
        {
            // The is test also matches subclasses of T, so two sections deriving from T make this
            // throw.
            return (T)this.Sections.SingleOrDefault((s) => s is T);
        }



        public void Save()
        {
            if (null != config)
                CncConfigurationUtils.SaveCncConfiguration(config);

            RequiresConfiguration = false;
        }

        public static CncProgramConfiguration Empty
            => new CncProgramConfiguration(null, new HashSet<CncProgramConfigurationSection>());
    }
}
