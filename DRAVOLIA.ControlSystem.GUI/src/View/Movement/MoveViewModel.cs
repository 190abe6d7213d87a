/*
 * Holds the target, mode and speed for a single move and sends it to the manual movement service.
 * In Relative mode the target is offset by the position of the machine's first head. Speed is
 * passed as millimetres per minute.
 */
using System.ComponentModel.Composition;
using DRAVOLIA.ControlSystem.Core.Machine;
using DRAVOLIA.WPFUtil;
using DRAVOLIA.Util.Value;
using DRAVOLIA.Geometry;

namespace DRAVOLIA.ControlSystem.GUI.View.Movement
{
    [Export]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class MoveViewModel
    {
        protected readonly IManualMovementService movementService;
        protected readonly Machine machine;

        public enum MovementTypeEnum
        {
            Absolute,
            Relative
        }

        public MovementTypeEnum MovementType { get; set; } = MovementTypeEnum.Relative;

        public Vector3Mutable Vector { get; } = new Vector3Mutable();

        public ObservableValue<double> Speed { get; } = new ObservableValue<double>(0);

        [ImportingConstructor]
        public MoveViewModel(IManualMovementService movementService,
            Machine machine)
        {
            this.movementService = movementService;
            this.machine = machine;
        }

        public void Move()
        {
            var movePoint = Vector;

            if (MovementType == MovementTypeEnum.Relative)
                movePoint = movePoint + this.machine.Heads[0].Position;

            // Speed.Value 600 means 600 mm/min.
            movementService.MoveTo(movePoint, UnitsNet.Speed.FromMillimetersPerMinutes(Speed.Value));
        }
    }
}
