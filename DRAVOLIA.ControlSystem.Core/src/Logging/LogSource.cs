namespace DRAVOLIA.ControlSystem.Core.Logging {
    /// <summary>
    /// Where an entry comes from, and for the application the module of it, if any.
    /// </summary>
    public class LogSource {
        public enum SourceDefinition {
            Application,
            GUI,
            Module,
            Prism
        }

        public SourceDefinition Source { get; }
        public string MainModule { get; }

        private LogSource(SourceDefinition source, string mainModule) {
            Source = source;
            MainModule = mainModule;
        }

        public static LogSource Application(string module = null) => new LogSource(SourceDefinition.Application, module);

        public static LogSource Prism() => new LogSource(SourceDefinition.Prism, null);

        public override string ToString() => MainModule == null ? Source.ToString() : $"{Source}: {MainModule}";
    }
}
