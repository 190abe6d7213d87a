/*
 * Opens manifest resources of one assembly, naming each as the namespace plus "." plus the
 * resource name; an unknown name yields a null stream.
 */
using System.IO;
using System.Reflection;

namespace DRAVOLIA.Util {
	public class EmbeddedResourceLoader {
		private readonly Assembly assembly;

		public EmbeddedResourceLoader(Assembly assembly) {
			this.assembly = assembly;
		}

		public Stream LoadResource( string resourceName, string namespaceName) {
			return assembly.GetManifestResourceStream( namespaceName + "." + resourceName);
		}

		public string[] ListAllResourceNames() => assembly.GetManifestResourceNames();
	}
}
