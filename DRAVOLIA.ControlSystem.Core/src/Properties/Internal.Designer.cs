namespace DRAVOLIA.ControlSystem.Core.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "14.0.0.0")]
    internal sealed partial class Internal : global::System.Configuration.ApplicationSettingsBase {
        
        private static Internal defaultInstance = ((Internal)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Internal())));
        
        public static Internal Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string appGuid {
            get {
                return ((string)(this["appGuid"]));
            }
            set {
                this["appGuid"] = value;
            }
        }
    }
}
