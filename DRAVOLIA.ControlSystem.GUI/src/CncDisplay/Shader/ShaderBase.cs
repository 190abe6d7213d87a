/*
 * Compiles a vertex and a pixel shader from one HLSL source and builds the matching input layout.
 * It then binds all of them to the device's immediate context when applied. Subclasses add state
 * and constant buffers through OnShaderApply and SetConstantBuffers, which ApplyShader calls in
 * that order after setting the shaders, topology and layout. Draw binds a vertex buffer and issues
 * the draw, so it must follow ApplyShader.
 */
using System;
using SharpDX;
using SharpDX.Direct3D;
using SharpDX.Direct3D11;
using SharpDX.D3DCompiler;
using SharpDX.WPF;
using DRAVOLIA.Util;

using Device = SharpDX.Direct3D11.Device;
using Buffer = SharpDX.Direct3D11.Buffer;

namespace DRAVOLIA.ControlSystem.GUI.CncDisplay.Shader
{
	public abstract class ShaderBase : DisposableBase
	{
		/// <summary>
		/// The shader source must define functions with these names; both stages are compiled for
		/// shader model 4.0.
		/// </summary>
		private const string VERTEX_SHADER_ENTRY_POINT = "VShader";
		private const string VERTEX_SHADER_VERSION = "vs_4_0";
		private const string PIXEL_SHADER_ENTRY_POINT = "PShader";
		private const string PIXEL_SHADER_VERSION = "ps_4_0";
		
		private VertexShader _gVertexShader;
		private PixelShader _gPixelShader;
		private InputLayout _inputLayout;

		protected readonly string shaderName;
		protected readonly Device device;
		protected readonly VertexInputLayoutInfo vertexLayoutInfo;

		protected ShaderBase(Device device, VertexInputLayoutInfo info, string shaderName, string shaderCode = null)
		{
			this.device = device;
			vertexLayoutInfo = info;
			this.shaderName = shaderName;
			// With no source text given, the text is loaded from an embedded resource of the same
			// name.
			shaderCode = shaderCode ?? ShaderUtils.LoadShaderFromEmbeddedResource(shaderName);
			InitShader(shaderCode);
		}

		private void InitShader(string shaderCode)
		{
			// Bytecode and signature are only needed to create the GPU objects, so the group
			// disposes them at the end of the block while the shaders and layout are kept.
			using (var disposeGroup = new DisposeGroup())
			{
				var vertexShaderByteCode = disposeGroup.Add(Direct3DUtils.CompileShader(
					shaderName, shaderCode,
					VERTEX_SHADER_ENTRY_POINT, VERTEX_SHADER_VERSION,
					ShaderFlags, EffectFlags));
				_gVertexShader = new VertexShader(device, vertexShaderByteCode);

				var pixelShaderByteCode = disposeGroup.Add(Direct3DUtils.CompileShader(
					shaderName, shaderCode,
					PIXEL_SHADER_ENTRY_POINT, PIXEL_SHADER_VERSION,
					ShaderFlags, EffectFlags));
				_gPixelShader = new PixelShader(device, pixelShaderByteCode);

				// The input layout is checked against the vertex shader's input signature, so each
				// element name must match an input the shader declares.
				var signature = disposeGroup.Add(ShaderSignature.GetInputSignature(vertexShaderByteCode));
                _inputLayout = new InputLayout(device, signature, vertexLayoutInfo.VertexInputLayoutEls);
			}
		}

		protected virtual ShaderFlags ShaderFlags
		{
			get
			{
				var shaderFlags = ShaderFlags.EnableStrictness;
				// The debug flag is always added, on top of strict compilation.
				shaderFlags |= ShaderFlags.Debug;
				return shaderFlags;
			}
		}

		protected virtual EffectFlags EffectFlags => EffectFlags.None;

		protected override void Dispose(bool disposing)
		{
            // Releases the three GPU objects created in InitShader.
            DisposeObject(ref _gVertexShader);
			DisposeObject(ref _gPixelShader);
			DisposeObject(ref _inputLayout);
		}

		public void ApplyShader()
		{
			device.ImmediateContext.VertexShader.Set(_gVertexShader);
			device.ImmediateContext.PixelShader.Set(_gPixelShader);
			device.ImmediateContext.InputAssembler.PrimitiveTopology = vertexLayoutInfo.Topology;
			device.ImmediateContext.InputAssembler.InputLayout = _inputLayout;

			OnShaderApply();
			// Constant buffers are bound last, after any subclass state from OnShaderApply.
			SetConstantBuffers();
		}

		public void Draw(VertexBufferBinding vertexBuffer, int slot, int vertexCount, int offset)
		{
			// Binds the buffer to the given input slot, then draws vertexCount vertices starting
			// at vertex offset.
			device.ImmediateContext.InputAssembler.SetVertexBuffers(slot, vertexBuffer);
			device.ImmediateContext.Draw(vertexCount, offset);
		}

		protected virtual void OnShaderApply()
		{
		}

		protected virtual void SetConstantBuffers()
		{
		}
	}

	/// <summary>
	/// Describes a vertex format: the input elements, the byte size of one vertex and the primitive
	/// topology used to draw it.
	/// </summary>
	public abstract class VertexInputLayoutInfo
	{
		public abstract InputElement[] VertexInputLayoutEls { get; }
		public abstract int SizeInBytes { get; }
		public abstract PrimitiveTopology Topology { get; }
	}
}
