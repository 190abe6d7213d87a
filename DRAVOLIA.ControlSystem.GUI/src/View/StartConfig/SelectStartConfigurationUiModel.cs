/*
 * Holds the window's chosen translation and rotation modes and their input values. The Shared
 * policy gives every importer from the container the same instance, so the choices persist between
 * openings of the window.
 */
using System.ComponentModel.Composition;
using DRAVOLIA.Geometry;
using DRAVOLIA.WPFUtil;

namespace DRAVOLIA.ControlSystem.GUI.View.StartConfig
{
    [Export, PartCreationPolicy(CreationPolicy.Shared)]
    public class SelectStartConfigurationUiModel
    {
        public enum TranslationStateEnum
        {
            Head,
            MoveDelta,
            MovePart
        }

        public enum RotationStateEnum
        {
            Clear,
            Rotate,
            FreeRotate
        }

        public TranslationStateEnum TranslationState { get; set; } = TranslationStateEnum.Head;


        public Vector3Mutable MoveDelta { get; set; } = Vector3.Zero;

        public Vector2Mutable MovePart { get; set; } = Vector2.Zero;


        public RotationStateEnum RotationState { get; set; } = RotationStateEnum.Clear;

        /// <summary>
        /// Degrees; the view converts it with Angle.FromDeg.
        /// </summary>
        public double RotateDelta { get; set; } = 0;
    }
}
