/*
 * Adds typed vertex-buffer creation to ShaderBase. An array of layout structs is uploaded to a new
 * GPU buffer and wrapped in a binding. The binding's stride comes from the layout info; the caller
 * owns and disposes the returned buffer.
 */
using System;
using SharpDX;
using SharpDX.Direct3D11;
using SharpDX.D3DCompiler;
using SharpDX.WPF;
using DRAVOLIA.Util;

using Buffer = SharpDX.Direct3D11.Buffer;

namespace DRAVOLIA.ControlSystem.GUI.CncDisplay.Shader
{
	public abstract class Shader<TLayout> : ShaderBase where TLayout : struct
	{
		protected Shader(Device device, VertexInputLayoutInfo info, string shaderName, string shaderCode = null)
			: base(device, info, shaderName, shaderCode)
		{
		}

        public VertexBufferBinding BuildBuffer(TLayout[] elements, int offset)
        {
            Buffer buffer = DXUtils.CreateBuffer(device, elements);
            // The stride is SizeInBytes from the layout info, so it must equal the real size of
            // TLayout (20 bytes for CncProgramShader.Layout).
            return new VertexBufferBinding(buffer, vertexLayoutInfo.SizeInBytes, offset);
        }
    }
}
