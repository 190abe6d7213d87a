using DRAVOLIA.ControlSystem.Core.Logging;
using SharpDX.D3DCompiler;

namespace DRAVOLIA.ControlSystem.GUI.CncDisplay
{
    public static class Direct3DUtils
    {
        /// <summary>
        /// Compile shader
        /// </summary>
        /// <param name="shaderName">Shader name</param>
        /// <param name="shaderCode">Shader code</param>
        /// <param name="entryPoint">Entry point in shader</param>
        /// <param name="profile">Profile (vs_5_0, ...)</param>
        /// <param name="sFlags">Shader flag (strict, warning, ...)</param>
        /// <param name="eFlags">Effect flag (memory, ...)</param>
        /// <param name="macro">Preprocesing macro</param>
        /// <param name="include">Preprocessor interface</param>
        /// <returns><see cref="ShaderBytecode"/> - compiled shader</returns>
        /// <exception cref="Exception">Throw if have some problem with compiling</exception>
        public static ShaderBytecode CompileShader(
            string shaderName,
            string shaderCode,
            string entryPoint,
            string profile,
            ShaderFlags sFlags,
            EffectFlags eFlags = EffectFlags.None,
            SharpDX.Direct3D.ShaderMacro[] macro = null,
            Include include = null
            )
        {
            try
            {
                // Compile errors come back either in the result or as an exception; both end up
                // logged and thrown again with the shader name in the message.
                CompilationResult cs = ShaderBytecode.Compile(shaderCode, entryPoint, profile, sFlags, eFlags, macro,
                    include);
                if (cs.HasErrors)
                    throw new System.Exception(cs.Message);

                return cs;
            }
            catch (System.Exception e)
            {
                string message = $"Error during compiling of shader ({entryPoint}) {shaderName}";
                LoggingUtils.Log(new LogEntry(Severity.Error, LogSource.Application(), message, null, e));
                throw new System.Exception(message, e);
            }
        }
    }
}
