/*
 * Compiles and drives a one-color line shader for program thumbnails. A vertex is a 2D point plus
 * a discard flag, drawn as a line list. One constant buffer holds the world, view and projection
 * matrices and the line color, bound to slot 0 of both stages. No blend state is set here, so the
 * draw uses whatever the context already holds.
 */
using System.Runtime.InteropServices;

using SharpDX;
using SharpDX.Direct3D;
using SharpDX.Direct3D11;
using SharpDX.WPF;
using Device = SharpDX.Direct3D11.Device;
using Format = SharpDX.DXGI.Format;

namespace DRAVOLIA.ControlSystem.GUI.CncDisplay.Shader
{
	/// <summary>
	///     Provides a  very simple structure (All one color) to draw CncProgram as a thumbnail.
	/// </summary>
	class CncProgramThumbnailShader : Shader<CncProgramThumbnailShader.Layout>
	{
		private const string SHADER_NAME = "CncProgramThumbnail.fx";

		private ConstantBuffer<LineShaderConstants> _gConstantBuffer;

		/// <summary>
		/// Three 64-byte matrices plus a 16-byte color give 208 bytes, a multiple of 16 as constant
		/// buffers require.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 4)]
		public struct LineShaderConstants
		{
			public Matrix world;
			public Matrix view;
			public Matrix projection;
			public Color4 color;
		}

		[StructLayout(LayoutKind.Sequential, Pack = 4)]
		public struct Layout
		{
			public Vector2 Point;

			public uint ShouldDiscard;

			public class LayoutDefinition : VertexInputLayoutInfo
	        {
		        public override int SizeInBytes => 12;

		        public override PrimitiveTopology Topology => PrimitiveTopology.LineList;

		        /// <summary>
		        /// Element order follows the field order, at offsets 0 and 8; the names must match
		        /// the vertex shader inputs.
		        /// </summary>
		        public override InputElement[] VertexInputLayoutEls => new InputElement[]
		        {
					new InputElement("VERTEX",   0, Format.R32G32_Float, 0),
					new InputElement("DISCARD",  0, Format.R32_UInt, 0)
		        };
			}
		}

		public CncProgramThumbnailShader(Device device) 
			: base(device, new Layout.LayoutDefinition(), SHADER_NAME)
		{
			InitConstantBuffers();
		}

		protected void InitConstantBuffers()
		{
			_gConstantBuffer = new ConstantBuffer<LineShaderConstants>(device);
		}

		protected override void SetConstantBuffers()
		{
			base.SetConstantBuffers();
			// The same buffer feeds both stages, so the shader reads the color from the same
			// slot-0 buffer as the matrices.
			device.ImmediateContext.VertexShader.SetConstantBuffer(0, _gConstantBuffer.Buffer);
			device.ImmediateContext.PixelShader.SetConstantBuffer(0, _gConstantBuffer.Buffer);
		}

		public LineShaderConstants LineShaderConstantsValue
		{
			set => _gConstantBuffer.Value = value;
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);

			DisposeObject(ref _gConstantBuffer);
		}
	}
}
