/*
 * Compiles and drives the colored line shader. Its vertex layout holds a 3D point, a palette color
 * index and a float id, drawn as a line list. On apply it sets an alpha blend state and binds two
 * constant buffers. One holds the transform matrices and two extra floats, shared by both stages.
 * The other is a seven-entry color palette, for the pixel stage only. Callers write
 * LineShaderConstantsValue before each draw; the palette is filled once with the default colors.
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
	///     Default shader for either Cnc program render and trajectory render.
	///     Features various colors (colors picked by the color index attribute).
	/// </summary>
	class CncProgramShader : Shader<CncProgramShader.Layout>
	{
		/// <summary>
		/// Name of the embedded shader resource; it must provide VShader and PShader entry points.
		/// </summary>
		private const string SHADER_NAME = "CncProgram.fx";

		private ConstantBuffer<LineShaderConstants> _gConstantBuffer;
		private ConstantBuffer<ColorPalette> _gColorPalette;
		private BlendState _blendState;

		/// <summary>
		/// Three 64-byte matrices, two floats and an 8-byte Vector2 pad add up to 208 bytes, a
		/// multiple of 16, which Direct3D requires for constant buffer sizes.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 4)]
		public struct LineShaderConstants
		{
			public Matrix World;
			public Matrix View;
			public Matrix Projection;
			public float Z;
			public float Position;
            public Vector2 Padding;
		}

		[StructLayout(LayoutKind.Sequential, Pack = 4)]
		public struct Layout
		{
			public Vector3 Point;

			public uint Color;

			public float Index;

            public class LayoutDefinition : VertexInputLayoutInfo
            {
                public override int SizeInBytes => 20;

                /// <summary>
                /// With a line list, each pair of vertices in turn is one separate segment, so
                /// vertices are always added in pairs.
                /// </summary>
                public override PrimitiveTopology Topology => PrimitiveTopology.LineList;

                /// <summary>
                /// Elements are given in the same order as the struct fields, placed one after
                /// another at offsets 0, 12 and 16. Reordering either side breaks the vertex
                /// layout, and the semantic names must match the vertex shader inputs.
                /// </summary>
                public override InputElement[] VertexInputLayoutEls => new InputElement[]
                {
                    new InputElement("VERTEX",     0, Format.R32G32B32_Float, 0),
                    new InputElement("COLORINDEX", 0, Format.R32_UInt, 0),
                    new InputElement("ID",         0, Format.R32_Float, 0)
                };
            }
        }

		[StructLayout(LayoutKind.Sequential, Pack = 4)]
		public struct ColorPalette
		{
			/// <summary>
			/// Seven Color4 entries (112 bytes), one for each value of the Color enum, so an enum
			/// value can be used directly as a palette index.
			/// </summary>
			private const int COLOR_PALETTE_SIZE = 7;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = COLOR_PALETTE_SIZE)]
			public Color4[] color;

			public enum Color
			{
				QuickMove = 0,
				QuickMove2 = 1,
				Cut = 2,
				Cut2 = 3,
				MachineEdge = 4,
				Tool = 5,
				StartPoint = 6
			}

			/// <summary>
			/// The entries follow enum order: QuickMove red, QuickMove2 blue, Cut green, Cut2 light
			/// grey, MachineEdge blue, Tool yellow, StartPoint white.
			/// </summary>
			public static readonly ColorPalette Default = new ColorPalette
			{
				color = new[]
				{
					new Color4(1f, 0f, 0f, 1f),
					new Color4(0f, 0f, 1f, 1f),
					new Color4(0f, 1f, 0f, 1f),
					new Color4(0.75f, 0.75f, 0.75f, 1f),
					new Color4(0f, 0f, 1f, 1f),
					new Color4(1f, 1f, 0f, 1f),
					new Color4(1f, 1f, 1f, 1f)
				}
			};
		}

		public CncProgramShader(Device device) 
			: base(device, new Layout.LayoutDefinition(), SHADER_NAME)
		{
			// Runs after the base constructor has stored the device and compiled the shaders,
			// since the buffers and blend state are created on that device.
			InitConstantBuffers();
		}

        protected void InitConstantBuffers()
        {
            _gConstantBuffer = new ConstantBuffer<LineShaderConstants>(device);
            _gColorPalette = new ConstantBuffer<ColorPalette>(device) { Value = ColorPalette.Default };

            // Color is blended as src·srcAlpha + dst·(1 − srcAlpha); for example, half-transparent
            // red over black gives (0.5, 0, 0). The target's alpha is kept (source Zero,
            // destination One).
            RenderTargetBlendDescription rend = new RenderTargetBlendDescription(true,
            BlendOption.SourceAlpha, BlendOption.InverseSourceAlpha,
            BlendOperation.Add, BlendOption.Zero, BlendOption.One, BlendOperation.Add, ColorWriteMaskFlags.All);

            BlendStateDescription blend = new BlendStateDescription()
            {
                AlphaToCoverageEnable = false,
                IndependentBlendEnable = false
            };

            // With IndependentBlendEnable off, every render target uses this first entry.
            blend.RenderTarget[0] = rend;
            _blendState = new BlendState(device, blend);
        }

		protected override void OnShaderApply()
		{
			// Blend state belongs to the shared immediate context, so it is set on every apply
			// rather than once.
			device.ImmediateContext.OutputMerger.SetBlendState(_blendState);
		}

		protected override void SetConstantBuffers()
		{
			base.SetConstantBuffers();
			// The transform constants sit in slot 0 for both stages, and the palette in pixel slot
			// 1; the register numbers in the .fx file must match.
			device.ImmediateContext.VertexShader.SetConstantBuffer(0, _gConstantBuffer.Buffer);
			device.ImmediateContext.PixelShader.SetConstantBuffer(0, _gConstantBuffer.Buffer);
			device.ImmediateContext.PixelShader.SetConstantBuffer(1, _gColorPalette.Buffer);
		}

		public LineShaderConstants LineShaderConstantsValue
		{
			set => _gConstantBuffer.Value = value;
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);

			DisposeObject(ref _gConstantBuffer);
			DisposeObject(ref _gColorPalette);
			DisposeObject(ref _blendState);
		}
	}
}
