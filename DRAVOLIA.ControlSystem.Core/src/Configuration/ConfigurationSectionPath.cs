/*
 * Identifies a configuration section by a module name and an optional section name. Equality and
 * hashing cover both parts, so two paths built from the same names match as dictionary keys.
 */
using System;

namespace DRAVOLIA.ControlSystem.Core.Configuration {
	public class ConfigurationSectionPath {
		public string ModuleName { get; }
		public string Section { get; }

		public ConfigurationSectionPath(string moduleName, string section) {
			ModuleName = moduleName;
			Section = section;
		}

		public override string ToString() {
			// Gives "Module.Section", or just "Module" when Section is null; e.g. ("Core", "Net")
			// gives "Core.Net". Only null is checked, so an empty Section gives "Core.".
			return $"{ModuleName}{(Section == null ? "" : $".{Section}")}";
		}

		protected bool Equals(ConfigurationSectionPath other) {
			return string.Equals(ModuleName, other.ModuleName) && string.Equals( Section, other.Section);
		}

		public override bool Equals(object obj) {
			if (ReferenceEquals(null, obj)) return false;
			if (ReferenceEquals(this, obj)) return true;
			// Requires an exact runtime type match, so a subclass instance never equals a base
			// instance with the same names.
			if (obj.GetType() != GetType()) return false;
			return Equals((ConfigurationSectionPath) obj);
		}

		public override int GetHashCode() {
			unchecked {
				// The unchecked block lets the multiply and XOR wrap on overflow instead of
				// throwing; a null part contributes 0.
				return ((ModuleName?.GetHashCode() ?? 0) * 397) ^ (Section?.GetHashCode() ?? 0);
			}
		}
	}
}
