/*
 * Typed, per-user application settings. Each property reads and writes an entry of the same name
 * through the ApplicationSettingsBase indexer. When no value has been stored for an entry, the
 * value given in its DefaultSettingValueAttribute is used instead. Default exposes one shared,
 * synchronized Settings instance, so all callers read and write the same values. Changes stay in
 * memory until they are saved through the base class.
 */
namespace DRAVOLIA.ControlSystem.Core.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "14.0.0.0")]
    public sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        /// <summary>
        /// Synchronized returns a thread-safe SettingsBase, which is cast back to Settings so the
        /// typed properties stay available.
        /// </summary>
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        /// <summary>
        /// Boolean setting that defaults to true. The indexer key must stay identical to the
        /// property name, because the base class looks each setting up by that name.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool cncConfigFileHidden {
            get {
                return ((bool)(this["cncConfigFileHidden"]));
            }
            set {
                this["cncConfigFileHidden"] = value;
            }
        }
        
        /// <summary>
        /// Double setting that defaults to 0.02. The stored object is unboxed by a direct cast, so
        /// it must hold a double.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0.02")]
        public double linearizerMaxError {
            get {
                return ((double)(this["linearizerMaxError"]));
            }
            set {
                this["linearizerMaxError"] = value;
            }
        }
        
        /// <summary>
        /// Integer setting that defaults to 2.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("2")]
        public int decimalPlacesShown {
            get {
                return ((int)(this["decimalPlacesShown"]));
            }
            set {
                this["decimalPlacesShown"] = value;
            }
        }
        
        /// <summary>
        /// Holds a FolderPathSetting rather than a string. The default string must be convertible
        /// into that type, or the first read of an unset value fails.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("C:\\Users\\Operator\\Desktop\\CNC")]
        public global::DRAVOLIA.ControlSystem.Core.Configuration.FolderPathSetting cncFilesFolder {
            get {
                return ((global::DRAVOLIA.ControlSystem.Core.Configuration.FolderPathSetting)(this["cncFilesFolder"]));
            }
            set {
                this["cncFilesFolder"] = value;
            }
        }
        
        /// <summary>
        /// Boolean setting that defaults to true.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool requireAuthentication {
            get {
                return ((bool)(this["requireAuthentication"]));
            }
            set {
                this["requireAuthentication"] = value;
            }
        }
        
        /// <summary>
        /// Culture name kept as a string, defaulting to en.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("en")]
        public string mainCulture {
            get {
                return ((string)(this["mainCulture"]));
            }
            set {
                this["mainCulture"] = value;
            }
        }
        
        /// <summary>
        /// The levels are stored as one comma-separated string, defaulting to the four values 50,
        /// 250, 1000 and 5000. Readers must split and parse the string themselves.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("50,250,1000,5000")]
        public string speedSetterLevels {
            get {
                return ((string)(this["speedSetterLevels"]));
            }
            set {
                this["speedSetterLevels"] = value;
            }
        }
        
        /// <summary>
        /// Custom .NET date and time format that defaults to two-digit day, two-digit month,
        /// four-digit year and 24-hour time with seconds. In .NET custom formats the slash stands
        /// for the current culture's date separator, so the printed separator may differ from a
        /// slash.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("dd/MM/yyyy HH:mm:ss")]
        public string datetimeFormat {
            get {
                return ((string)(this["datetimeFormat"]));
            }
            set {
                this["datetimeFormat"] = value;
            }
        }
    }
}
