/*
 * Describe the PLC shared memory layout. Each class derives from MarshalByRefObject so
 * SharedMemoryProxy can stand in for it: public instance fields get consecutive offsets in the
 * order reflection returns them, primitive fields map straight to memory and nested layout classes
 * take their own consecutive block. Adding, removing, retyping or reordering a field shifts every
 * later offset and has to match the PLC side.
 */
using DRAVOLIA.Geometry;
using UnitsNet;

namespace DRAVOLIA.ControlSystem.Core.SharedMemory
{
	public class ManualMovementCommand : System.MarshalByRefObject
	{
		public enum MovementType
		{
			/// <summary>
			/// Stored as its underlying int, 4 bytes, so these numeric values are what the PLC
			/// reads.
			/// </summary>
			CancelMovement = 0, MoveToPosition = 1, MoveSpeed = 2
		}
		
		public MovementType movementType;
		public double x;
		public double y;
		public double z;
		public double speed;
	}

	public class StartConfiguration : System.MarshalByRefObject
	{
		public double x;
		public double y;
		public double z;
		public double rotDeg;
		
	}

	public class AxisConfiguration : System.MarshalByRefObject
	{
		public double stoupani;
		public double maxRychlost;
		public double manualAcceleration;
		public double manualDecceleration;
		public double manualSpeed;

	}
    public class AxisInfo : System.MarshalByRefObject
    {
		public double position;
		public double referenceOffset;
		public int error;

	}

    public class Axis : System.MarshalByRefObject
    {
        public AxisInfo info;
        public AxisConfiguration config;

    }

	public class SharedMemoryDefinition : System.MarshalByRefObject
	{
        /// <summary>
        /// A const isn't an instance field, so it takes no space in the layout.
        /// </summary>
        public const int COMPATIBILITY_VERSION = 1;
		public int plcMemoryDefinitionVersion;
		public int plcState;
		public int plcEnable;
		public int plcVerMaj;
		public int plcVerMin;
		public Control control; 
		public ManualMovementCommand movementCommand;
		public StartConfiguration startConfiguration;
        /// <summary>
        /// Each Axis block is its info block followed by its config block, and x, y and z follow
        /// one another.
        /// </summary>
        public Axis x;
        public Axis y;
        public Axis z;
        public int rampType;
	}
}
