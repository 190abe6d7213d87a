using System.ComponentModel.Composition;

namespace DRAVOLIA.ControlSystem.GUI.CncDisplay
{
	/// <summary>
	///     Controls if the render should be processed or skipped (for this frame).
	/// </summary>
	public abstract class RenderDirector
	{
		public abstract bool ShouldRender();
		public virtual void ScreenResized()
		{
		}
		public virtual void Rendered()
		{
		}
	}

	/// <summary>
	///     Used to set 'ShouldRender' to true manually (by calling 'TriggerRender' method). 
	/// </summary>
	class TriggerRenderDirector : RenderDirector
	{
		/// <summary>
		/// Starts true so that the first frame always renders.
		/// </summary>
		private bool _shouldRerender = true;

		public void TriggerRender()
		{
			_shouldRerender = true;
		}

		public override bool ShouldRender()
		{
			return _shouldRerender;
		}

		/// <summary>
		/// A resize discards the old image, so a redraw is forced even if nothing else changed.
		/// </summary>
		public override void ScreenResized()
		{
			_shouldRerender = true;
		}

		/// <summary>
		/// Clears the flag only after a frame is drawn, so triggers stay pending until then.
		/// </summary>
		public override void Rendered()
		{
			_shouldRerender = false;
		}
	}
}
