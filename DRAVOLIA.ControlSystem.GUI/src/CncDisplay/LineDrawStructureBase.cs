/*
 * Collects vertices for a line-list draw, uploads them into a GPU vertex buffer through a typed
 * shader and draws them. Callers fill LinePath in vertex pairs and call BuildBuffer before Render.
 * Render skips empty or disabled structures. It then lets a subclass set shader constants in
 * OnRender, and applies the shader and draws. The vertex buffer belongs to this object and is
 * released on rebuild and on dispose.
 */
using System.Collections.Generic;
using SharpDX;
using SharpDX.Direct3D11;
using DRAVOLIA.ControlSystem.GUI.CncDisplay.Shader;
using Util = DRAVOLIA.Util;

namespace DRAVOLIA.ControlSystem.GUI.CncDisplay
{
	/// <summary>
	///     Wraps a set of lines (with binded shader) to a resources structure and also provides
	///     utility methods specific for drawing lines.
	/// </summary>
	abstract class LineDrawStructureBase<T> : Util::DisposableBase, IRenderable where T : struct
	{
		private VertexBufferBinding _bufferBinding;

		public Transformation Transformation { get; set; } = new Transformation();

		private readonly Shader.Shader<T> _shader;

		public List<T> LinePath { get; private set; } = new List<T>();

		public bool Enabled { get; set; } = true;

		protected LineDrawStructureBase(Shader.Shader<T> shader)
		{
			_shader = shader;
		}

        public void Clear()
        {
            LinePath.Clear();
        }

        public void BuildBuffer()
        {
			// The old buffer is released before a new one is made, so repeated rebuilds do not
			// pile up GPU buffers; an empty path leaves the binding with a null buffer.
			_bufferBinding.Buffer?.Dispose();
			_bufferBinding.Buffer = null;

			if (LinePath.Count == 0)
				return;

			_bufferBinding = _shader.BuildBuffer(LinePath.ToArray(), 0);
		}

		protected virtual void OnRender(Matrix view, Matrix projection)
		{
		}

		public void Render(Matrix view, Matrix projection)
		{
			if (LinePath.Count == 0 || !Enabled)
				return;

			// Runs before ApplyShader, so constants a subclass writes here are in place when the
			// shader binds its constant buffers.
			OnRender(view, projection);

			_shader.ApplyShader();
			// The vertex count is read from LinePath now, so it matches the buffer only if
			// BuildBuffer ran after the last change to LinePath.
			_shader.Draw(_bufferBinding, 0, LinePath.Count, 0);
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
			_bufferBinding.Buffer?.Dispose();
			_bufferBinding.Buffer = null;
		}
	}
}
