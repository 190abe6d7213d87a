/*
 * Contract for objects drawn with given view and projection matrices.
 */
using SharpDX;

namespace DRAVOLIA.ControlSystem.GUI.CncDisplay
{
    public interface IRenderable
    {
        void Render(Matrix view, Matrix projection);
    }
}
