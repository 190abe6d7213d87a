/*
 * Finds a shader source embedded in the application assembly by name, under this class's
 * namespace, and returns it as a string.
 */
using SharpDX.Direct3D11;
using SharpDX.IO;
using SharpDX;
using SharpDX.WPF;
using DRAVOLIA.Util;

namespace DRAVOLIA.ControlSystem.GUI.CncDisplay.Shader
{
    public static class ShaderUtils
    {
        public static string LoadShaderFromEmbeddedResource (string shaderResourceName)
        {
			var streamLoader = new EmbeddedResourceLoader(ApplicationInfo.AssemblyReference);
	        var shaderStream = streamLoader.LoadResource(shaderResourceName, typeof(ShaderUtils).Namespace);
			return new StreamToStringConverter().ConvertToString(shaderStream);
        }
    }
}
