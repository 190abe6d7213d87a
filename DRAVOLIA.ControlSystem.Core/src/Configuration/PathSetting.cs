/*
 * The setting types convert from text through PathSettingConverter, which creates the concrete
 * type the converter was made for and sets its Path. ToString returns Path.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace DRAVOLIA.ControlSystem.Core.Configuration {
    /// <summary>
    /// A setting holding a path; it converts from and to the path text, so settings store it as
    /// text.
    /// </summary>
    [TypeConverter(typeof(PathSettingConverter))]
    public abstract class PathSetting {
        public string Path { get; set; }

        public override string ToString() => Path;
    }

    public class FolderPathSetting : PathSetting {
    }

    public class FilePathSetting : PathSetting {
    }

    public class PathSettingConverter : TypeConverter {
        private readonly Type type;

        /// <summary>
        /// TypeDescriptor passes the type that is being converted, so for FolderPathSetting or
        /// FilePathSetting the converter creates that subclass. For the abstract PathSetting
        /// itself, CreateInstance would fail.
        /// </summary>
        public PathSettingConverter(Type type) {
            this.type = type;
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value) {
            // Any value other than a string goes to the base converter, which throws
            // NotSupportedException.
            if (!(value is string path))
                return base.ConvertFrom(context, culture, value);
            var setting = (PathSetting)Activator.CreateInstance(type);
            setting.Path = path;
            return setting;
        }
    }
}
