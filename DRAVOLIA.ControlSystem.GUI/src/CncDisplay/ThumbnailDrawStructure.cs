/*
 * Line structure for thumbnails. It stores 2D cut segments as vertex pairs, fills the thumbnail
 * shader constants with the transform and white color before each draw, and computes the bounding
 * box of the stored points.
 */
using DRAVOLIA.ControlSystem.GUI.CncDisplay.Shader;
using DRAVOLIA.Geometry;
using SharpDX;

using System.Linq;

namespace DRAVOLIA.ControlSystem.GUI.CncDisplay
{
	/// <summary>
	///     LineDrawStructure with specific thumbnail methods.
	/// </summary>
	class ThumbnailDrawStructure : LineDrawStructureBase<CncProgramThumbnailShader.Layout>
	{
		private readonly CncProgramThumbnailShader _shader;

		public ThumbnailDrawStructure(CncProgramThumbnailShader shader) : base(shader)
		{
			_shader = shader;
		}

		protected override void OnRender(Matrix view, Matrix projection)
		{
			// The world matrix comes from Transformation, which caches it until translation or
			// rotation change; the color is always opaque white.
			_shader.LineShaderConstantsValue = new CncProgramThumbnailShader.LineShaderConstants
			{
				world = Transformation.GetTransformationMatrix(),
				view = view,
				projection = projection,
				color = new Color4(1,1,1,1),
			};
		}

		/// <summary>
		/// Each call adds two vertices, one segment in the line list. Coordinates are narrowed from
		/// double to float, and ShouldDiscard is always 0.
		/// </summary>
		public void AddLine(DRAVOLIA.Geometry.Vector2 from, DRAVOLIA.Geometry.Vector2 to)
        {
			LinePath.Add(new CncProgramThumbnailShader.Layout
			{
				Point = new SharpDX.Vector2((float) from.X, (float) from.Y),
				ShouldDiscard = 0,
			});

			LinePath.Add(new CncProgramThumbnailShader.Layout
			{
				Point = new SharpDX.Vector2((float) to.X, (float) to.Y),
				ShouldDiscard = 0,
			});
		}

		/// <summary>
		/// Covers every stored vertex; for points (1,5) and (4,2) the result spans X 1–4 and Y 2–5.
		/// With no vertices, Min throws InvalidOperationException.
		/// </summary>
		public Rectangle2D CalculateBoundingBox()
		{
			var xs = LinePath.Select(l => l.Point.X).ToList();
			var minX = xs.Min();
			var maxX = xs.Max();

			var ys = LinePath.Select(l => l.Point.Y).ToList();
			var minY = ys.Min();
			var maxY = ys.Max();

			return new Rectangle2D(minX, maxX, minY, maxY);
		}
	}
}
