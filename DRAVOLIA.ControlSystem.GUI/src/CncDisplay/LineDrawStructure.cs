/*
 * A line list for the CNC shader. AddLine appends two vertices per segment, each with a color and
 * an index. OnRender copies the structure's transformation, the camera matrices, ZValue and
 * Position into the shader's constants on each render.
 */
using DRAVOLIA.ControlSystem.GUI.CncDisplay.Shader;
using DRAVOLIA.Geometry;
using SharpDX;

namespace DRAVOLIA.ControlSystem.GUI.CncDisplay
{
    internal class LineDrawStructure : LineDrawStructureBase<CncProgramShader.Layout>
    {
        /// <summary>
        /// Progress value sent to the shader; it is reset to 0 on construction and whenever the
        /// owner calls ResetPosition.
        /// </summary>
        public float Position { get; set; }
        public float ZValue { get; set; } = 0.5f;

        private readonly CncProgramShader shader;

        public LineDrawStructure(CncProgramShader shader) : base(shader)
        {
            this.shader = shader;
            ResetPosition();
        }

        public void ResetPosition()
        {
            Position = 0;
        }

        protected override void OnRender(Matrix view, Matrix projection)
        {
            // Constants are rebuilt on each render, so changes to Transformation, ZValue or
            // Position take effect on the next frame without rebuilding the vertex buffer.
            shader.LineShaderConstantsValue = new CncProgramShader.LineShaderConstants()
            {
                World = Transformation.GetTransformationMatrix(),
                View = view,
                Projection = projection,
                Z = ZValue,
                Position = Position
            };
        }

        public void AddLine(
            DRAVOLIA.Geometry.Vector3 from,
            DRAVOLIA.Geometry.Vector3 to,
            CncProgramShader.ColorPalette.Color color,
            float index1,
            float index2
        )
        {
            // Vertices accumulate in LinePath until the owner calls BuildBuffer; index1 goes to
            // the start vertex and index2 to the end vertex.
            LinePath.Add(new CncProgramShader.Layout()
            {
                Point = from.ToSharpdxVec(),
                Color = (uint) color,
                Index = index1,
            });

            LinePath.Add(new CncProgramShader.Layout()
            {
                Point = to.ToSharpdxVec(),
                Color = (uint) color,
                Index = index2,
            });
        }
    }
}
