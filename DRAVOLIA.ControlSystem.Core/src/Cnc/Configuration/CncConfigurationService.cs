namespace DRAVOLIA.ControlSystem.Core.Cnc.Configuration
{
    using DRAVOLIA.ControlSystem.Core.Cnc.Configuration.Basic;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Diagnostics;
    using System.Linq;
    using DRAVOLIA.Util;
    using System.Configuration;


    [Export]
    public class CncConfigurationService
    {
        /// <summary>
        /// Produce a CncProgramConfiguration object, initialized according to the given KeyValue configuration object containing a cnc program configuration. 
        /// If the KeyValue given configuration is null, all configuration sections and their default properties are used.
        /// </summary>
        public CncProgramConfiguration CreateConfiguration(Configuration config = null, bool requireConfiguration = true)
        {
            // Every exported section factory contributes one section, so adding a new section type
            // needs only a new MEF export.
            var sectionFactories = ContainerService.Container.GetExportedValues<ICncConfigurationSectionFactory>(); // imports all factories for the configuration program sections

            // if target configuration file is null, create all sections even for non-existing sections in it
            var sectionsToReturn = new HashSet<CncProgramConfigurationSection>();

            // With no file, sections get only their default values and nothing is written
            // anywhere.
            if (null == config)
            {
                // create all configuration sections using their default values

                sectionFactories.Select((f) => f.CreateSection())
                .ForEach((s) => sectionsToReturn.Add(s));
            }
            else
            {
                // initialize all existing configuration sections loaded from the property file
                // and create the missing configuration sections in the property file and save it.

                foreach (var factory in sectionFactories)
                {
                    string sectionName = factory.SectionName;

                    // A section absent from the file is added to it and marked ForceSave, so the
                    // next Save writes it out with its defaults even if unchanged.
                    if (null == config.Sections[sectionName])
                    {
                        var section = factory.CreateSection();
                        // A factory's SectionName must equal its section's SectionName, otherwise
                        // lookups by name would miss the stored section.
                        Debug.Assert(sectionName == section.SectionName);

                        config.Sections.Add(sectionName, section);
                        section.SectionInformation.ForceSave = true;

                        sectionsToReturn.Add(section);
                    }
                    else
                    {
                        // The cast fails if the file holds a section of that name declared with a
                        // different type.
                        sectionsToReturn.Add((CncProgramConfigurationSection)config.Sections[sectionName]);
                    }
                }

                CncConfigurationUtils.SaveCncConfiguration(config);
            }

            // When config is null the returned configuration has no file, and Save only clears
            // RequiresConfiguration.
            return new CncProgramConfiguration(config, sectionsToReturn)
            {
                RequiresConfiguration = requireConfiguration
            };
        }
    }
}
