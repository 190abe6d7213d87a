/*
 * Draws a group of renderables in insertion order, all with the same view and projection.
 * PreRender is raised before the whole group and PostRender after it, so handlers can prepare or
 * restore state around the group.
 */
using System;
using System.Collections.Generic;

using SharpDX;

using DravoliaUtil = DRAVOLIA.Util;

namespace DRAVOLIA.ControlSystem.GUI.CncDisplay
{
	/// <summary>
	///     Groups a list of IRenderable and invokes PreRender/PostRender events.
	/// </summary>
	class RenderContainer : IRenderable
	{
		public ICollection<IRenderable> RenderStructures { get; } = new List<IRenderable>();

		public event EventHandler PreRender;
		public event EventHandler PostRender;

		public void Render(Matrix view, Matrix projection)
		{
			PreRender?.Invoke(this, EventArgs.Empty);
			// Each child decides for itself whether to draw; line structures return early when
			// empty or disabled.
			DravoliaUtil.CollectionUtils.ForEach(RenderStructures, s => s.Render(view, projection));
			PostRender?.Invoke(this, EventArgs.Empty);
		}
	}
}
