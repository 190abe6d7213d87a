namespace DRAVOLIA.ControlSystem.Core.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "14.0.0.0")]
    internal sealed partial class Machine : global::System.Configuration.ApplicationSettingsBase {
        
        private static Machine defaultInstance = ((Machine)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Machine())));
        
        public static Machine Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("2000")]
        public double Axis0 {
            get {
                return ((double)(this["Axis0"]));
            }
            set {
                this["Axis0"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1000")]
        public double Axis1 {
            get {
                return ((double)(this["Axis1"]));
            }
            set {
                this["Axis1"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("200")]
        public double Axis2 {
            get {
                return ((double)(this["Axis2"]));
            }
            set {
                this["Axis2"] = value;
            }
        }
    }
}
