/*
 * Loads a CNC program file together with its companion configuration file. The program is parsed
 * first, with a parser chosen by the cnc type. Only then is the ".conf" file next to it opened, or
 * created empty if missing, so a program that fails to parse never gets a configuration file. The
 * result pairs both with the program's file name without its extension.
 */
namespace DRAVOLIA.ControlSystem.Core.Cnc
{
    using DRAVOLIA.ControlSystem.Core.Cnc.Cnc886;
    using DRAVOLIA.ControlSystem.Core.Cnc.Configuration;
    using DRAVOLIA.ControlSystem.Core.Cnc.Configuration.Basic;
    using DRAVOLIA.ControlSystem.Core.Logging;
    using DRAVOLIA.ControlSystem.Core.Properties;
    using System.ComponentModel.Composition;
    using System.Configuration;
    using System.IO;
    
    using Msgs = DRAVOLIA.ControlSystem.Core.Properties.Messages;

    [Export(typeof(ICncLoader))]
    public class CncLoader : ICncLoader
    {
        protected readonly ILogger logger;
        protected readonly CncParserFactory parserFactory;
        protected readonly CncConfigurationService cncConfigService;

        [ImportingConstructor]
        protected CncLoader(ILogger logger, CncParserFactory parserFactory, CncConfigurationService cncConfigService)
        {
            this.logger = logger;
            this.parserFactory = parserFactory;
            this.cncConfigService = cncConfigService;
        }

        public CncProgram LoadCncProgram(string filePath, string cncType)
        {
            this.logger.Log(new LogEntry(Severity.Info, LogSource.Application(), string.Format(Msgs.CNCFileLoading, filePath)));
            // Parse errors propagate from here with the file path attached, so only the loading
            // message is logged and no success message.
            var program = this.LoadCncProgramFromFile(filePath, cncType);
            this.logger.Log(new LogEntry(Severity.Info, LogSource.Application(), Msgs.CNCFileLoadSuccess));

            var properties = this.LoadCncConfigurationFile(filePath);
            this.logger.Log(new LogEntry(Severity.Info, LogSource.Application(), string.Format(Msgs.CNCPropertyFileLoadSuccess, properties.config.FilePath)));

            // For "C:\jobs\part.nc" the name is "part".
            var name = Path.GetFileNameWithoutExtension(filePath);
            return new CncProgram(program, properties, name);
        }

        private CncProgramDefinition LoadCncProgramFromFile(string cncFilePath, string cncType)
        {
            try
            {
                // The reader is disposed when parsing ends, whether it succeeds or throws.
                using (var reader = new StreamReader(cncFilePath))
                {
                    var parser = parserFactory.CreateParser(cncType);
                    return parser.ProduceProgramDefinition(reader);
                }
            }
            catch (CncParseException ex)
            {
                // Adds the file path to the exception, which the parser has already stamped with
                // the line index.
                ex.FileName = cncFilePath;
                throw;
            }
        }

        private CncProgramConfiguration LoadCncConfigurationFile(string cncFilePath)
        {
            string configFilePath = CncConfigurationUtils.GetCncConfigurationPath(cncFilePath);
            // True only when the file did not exist before. It is passed on as the
            // RequiresConfiguration flag, so a program with a newly created file is marked as
            // needing configuration.
            bool configFileCreated = CncConfigurationUtils.CreateEmptyConfigurationIfNotExists(configFilePath);
            System.Configuration.Configuration configFile = CncConfigurationUtils.OpenFileAsConfiguration(configFilePath);
            return this.cncConfigService.CreateConfiguration(configFile, configFileCreated);
        }
    }
}
