using System;
using System.Diagnostics;
using System.Reflection;

namespace DRAVOLIA.Util {
	public class ApplicationInformation {
		public Assembly Assembly { get; }
		public Version Version { get; }
		public FileVersionInfo FileVersion { get; }
		public string InformationalVersion { get; }
		public string Company { get; }
		public string Copyright { get; }

		public ApplicationInformation( Type typeFromAssembly ) : this( typeFromAssembly.Assembly) {}
		public ApplicationInformation( Assembly assembly ) {
			Assembly = assembly;
			Version = assembly.GetName().Version;
			// An assembly loaded from a byte array has an empty Location, so FileVersion,
			// InformationalVersion and Company stay null.
			if(!string.IsNullOrEmpty(assembly.Location))
				FileVersion = FileVersionInfo.GetVersionInfo(assembly.Location);
			InformationalVersion = FileVersion?.ProductVersion;
			Company = FileVersion?.CompanyName;
			Copyright = AttributeUtils.GetAssemblyAttribute<AssemblyCopyrightAttribute>(assembly)?.Copyright;
		}
	}
}
