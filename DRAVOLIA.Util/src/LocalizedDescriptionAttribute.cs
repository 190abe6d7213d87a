/*
 * Description attribute whose text is looked up by key in a given type's resources on every
 * access, so it follows the current UI culture.
 */
using System;
using System.ComponentModel;
using System.Resources;

namespace DRAVOLIA.Util {
	public class LocalizedDescriptionAttribute : DescriptionAttribute {
		private readonly ResourceManager resourceManager;
		private readonly string resourceKey;

		public LocalizedDescriptionAttribute(string resourceKey, Type resourceType) {
			resourceManager = new ResourceManager(resourceType);
			this.resourceKey = resourceKey;
		}

		public override string Description {
			get {
				string displayName = resourceManager.GetString(resourceKey);
				// A missing or blank resource string gives null.
				return string.IsNullOrWhiteSpace(displayName) ? null : displayName;
			}
		}
	}
}
