using SharpDX;
using Geometry = DRAVOLIA.Geometry;

namespace DRAVOLIA.ControlSystem.GUI.CncDisplay
{
	public class Transformation
	{
		public Geometry::Vector3 Translation
		{
			get { return _translation; }
			set
			{
				_translation = value;
				// Any change marks the cached matrix stale so GetTransformationMatrix rebuilds it.
				_matrixActual = false;
			}
		}

		public Geometry::Angle Rotation
		{
			get { return _rotation; }
			set
			{
				_rotation = value;
				_matrixActual = false;
			}
		}

		private Geometry::Vector3 _translation = new Geometry::Vector3();
		private Geometry::Angle _rotation = Geometry::Angle.Zero;
		private bool _matrixActual = false;
		private Matrix _transformation;

		public Transformation()
		{
		}

		public Transformation(Geometry::Vector3 translation, Geometry::Angle rotation)
		{
			Translation = translation;
			Rotation = rotation;
		}

		public Matrix GetTransformationMatrix()
		{
			// The matrix is rebuilt only after Translation or Rotation changed.
			if (!_matrixActual)
			{
				var translationMtx = Matrix.Translation(
					(float) Translation.X, (float) Translation.Y, (float) Translation.Z);
				var rotationMtx = Matrix.RotationZ((float) Rotation.Radians);

				// This will correctly apply the rotation to our matrix ... 
				// For some reason the document for slimdx overloads the '*' operator for matrices as the matrix multiplication.
				// First the rotation, after rotationing the translation
				_transformation = rotationMtx * translationMtx;
				// Row-vector convention: rotating about Z first and translating second, e.g.
				// (1,0,0) with 90° and translation (5,0,0) gives (5,1,0).
				_matrixActual = true;
			}

			return _transformation;
		}

		public Geometry::Vector3 Transform(Geometry::Vector3 vec)
		{
			// W = 1 makes the translation apply; with W = 0 only the rotation would take effect.
			var vector = new Vector4((float)vec.X, (float)vec.Y, (float)vec.Z, 1);
			var transformed = GetTransformationMatrix().Transform(vector);
			return ((Vector3)transformed).ToDravoliaVec();
		}
	}
}
