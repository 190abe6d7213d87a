/*
 * Creates shared shaders once on the given device and hands them out by their concrete type. The
 * manager owns them and disposes all of them when it is disposed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;

using SharpDX;
using SharpDX.Direct3D11;
using SharpDX.WPF;

using DRAVOLIA.Util;

using Device = SharpDX.Direct3D11.Device;

namespace DRAVOLIA.ControlSystem.GUI.CncDisplay.Shader
{
	/// <summary>
	///     Caches the shaders for better performance. (Shaders are compiled only once).
	/// </summary>
	[Export]
	[PartCreationPolicy(CreationPolicy.Shared)]
	public class ShaderManager : DisposableBase
	{
		/// <summary>
		/// Keyed by the shader's exact class; a lookup by a base type does not find it.
		/// </summary>
		private readonly IDictionary<Type, ShaderBase> shaders = new Dictionary<Type, ShaderBase>();

		[ImportingConstructor]
		public ShaderManager(Device device)
		{
			// CncProgramShader is the only shader registered, so asking for any other type throws
			// KeyNotFoundException.
			AddShader(new CncProgramShader(device));
		}

		private void AddShader<T>(T shader) where T : ShaderBase
		{
			// Dictionary.Add throws if a shader of the same type is registered twice.
			shaders.Add(typeof(T), shader);
		}

		public T GetShader<T>() where T : ShaderBase
		{
			return (T)shaders[typeof(T)];
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
			foreach (var shader in shaders)
				shader.Value.Dispose();
			shaders.Clear();
		}
	}
}
