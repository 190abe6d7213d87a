/*
 * Builds and shows a single thumbnail of a CNC program. It creates a thumbnail shader and one draw
 * structure, registering the structure with the given render container so the container draws it.
 * RenderCncProgram rebuilds the vertices from the program's cut moves and uploads them,
 * HideRenderedObject disables drawing, and CalculateBoundingBox reports the extent of the last
 * built path.
 */
using DravoliaUtil = DRAVOLIA.Util;
using DRAVOLIA.ControlSystem.Core.Cnc;
using DRAVOLIA.ControlSystem.Core.Cnc.Commands;
using DRAVOLIA.ControlSystem.GUI.CncDisplay.Shader;
using DRAVOLIA.ControlSystem.GUI.CncDisplay.PathBuilder;
using DRAVOLIA.Geometry;
using SharpDX.Direct3D11;

namespace DRAVOLIA.ControlSystem.GUI.CncDisplay
{
	class ThumbnailRenderObjectManager: DravoliaUtil.DisposableBase
	{
		private readonly ToolpathBuilder toolpathBuilder = new ToolpathBuilder();

		private readonly RenderContainer renderContainer;
		private readonly ThumbnailDrawStructure drawStructure;

		public ThumbnailRenderObjectManager(RenderContainer renderContainer, Device device)
		{
			this.renderContainer = renderContainer;

			var shader = new CncProgramThumbnailShader(device);
			drawStructure = CreateDrawStructure(shader);
		}

		private ThumbnailDrawStructure CreateDrawStructure(CncProgramThumbnailShader shader)
		{
			var drawStructure = new ThumbnailDrawStructure(shader);
			// Once added, the structure is drawn on every container render, whether or not it
			// holds vertices.
			renderContainer.RenderStructures.Add(drawStructure);
			return drawStructure;
		}

		public void HideRenderedObject()
		{
			drawStructure.Enabled = false;
		}

		public void RenderCncProgram(CncProgramDefinition definition)
		{
			// Clearing first keeps lines from an earlier program out of the new thumbnail;
			// enabling undoes any earlier HideRenderedObject.
			drawStructure.Clear();
			drawStructure.Enabled = true;

			void AddLine(CncProgramDiscretization.PositionInfo from, CncProgramDiscretization.PositionInfo to, MoveType type)
			{
				// Only cut moves are drawn; other move types are dropped, and only the X and Y of
				// each position reach the thumbnail.
				if (type == MoveType.Cut)
					drawStructure.AddLine(from.Position, to.Position);
			}

			toolpathBuilder.BuildPath(definition, AddLine, null);

			// The GPU buffer is rebuilt after all lines are collected, so Render's vertex count
			// matches the uploaded data.
			drawStructure.BuildBuffer();
		}

		public Rectangle2D CalculateBoundingBox()
		{
			// Throws if the last program gave no cut moves, since the structure then has no
			// vertices.
			return drawStructure.CalculateBoundingBox();
		}
	}
}
