/*
 * Extension helpers that bridge SharpDX and DRAVOLIA geometry: a four-component dot product, a
 * matrix-vector product built on it, conversions between the two libraries' 2D and 3D vectors, and
 * a start configuration turned into a Transformation.
 */
using DRAVOLIA.ControlSystem.Core.Machine.StartConfig;

namespace DRAVOLIA.ControlSystem.GUI.CncDisplay
{
    public static class GeometryExtensions
    {

        public static float Dot(this SharpDX.Vector4 thisVec, SharpDX.Vector4 otherVec)
        {
            return thisVec.X * otherVec.X + thisVec.Y * otherVec.Y + thisVec.Z * otherVec.Z + thisVec.W * otherVec.W;
        }
        public static SharpDX.Vector4 Transform(this SharpDX.Matrix matrix, SharpDX.Vector4 vector)
        {
            // Each component is a matrix column dotted with the vector, which for SharpDX's
            // row-vector convention equals the vector multiplied by the matrix.
            return new SharpDX.Vector4(
                matrix.Column1.Dot(vector),
                matrix.Column2.Dot(vector),
                matrix.Column3.Dot(vector),
                matrix.Column4.Dot(vector));
        }

        public static Geometry.Vector2 ToDravoliaVec(this SharpDX.Vector2 thisVec)
        {
            return new Geometry.Vector2(thisVec.X, thisVec.Y);
        }

        public static Geometry.Vector3 ToDravoliaVec(this SharpDX.Vector3 vec)
        {
            return new Geometry.Vector3(vec.X, vec.Y, vec.Z);
        }

        public static SharpDX.Vector2 ToSharpdxVec(this Geometry.Vector2 v)
        {
            // The casts to float narrow the DRAVOLIA components, so values beyond float precision
            // are rounded.
            return new SharpDX.Vector2((float) v.X, (float) v.Y);
        }

        public static SharpDX.Vector3 ToSharpdxVec(this Geometry.Vector3 vec)
        {
            return new SharpDX.Vector3((float) vec.X, (float) vec.Y, (float) vec.Z);
        }

        public static Transformation GetTransformation(this StartConfiguration startConfig)
        {
            return new Transformation(startConfig.Location, startConfig.Rotation);
        }

    }
}
