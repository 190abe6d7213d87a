/*
 * Forwards manual movement requests to the controller over the shared-memory connection. There are
 * three movement types: move to a position at a given speed, move at the given per-axis speeds, or
 * cancel.
 */
using DRAVOLIA.ControlSystem.Core.SharedMemory;
using DRAVOLIA.Geometry;
using System.ComponentModel.Composition;
using UnitsNet;

namespace DRAVOLIA.ControlSystem.Core.Machine
{
	[Export(typeof(IManualMovementService))]
	[PartCreationPolicy(CreationPolicy.Shared)]
	public class ManualMovementService : IManualMovementService
	{
		private readonly Connection connection;

		[ImportingConstructor]
		public ManualMovementService(Connection conn)
		{
			connection = conn;
		}

		public void MoveTo(Vector3 targetPosition, Speed speed)
		{
			connection.ManualMovement(ManualMovementCommand.MovementType.MoveToPosition, targetPosition, speed);
		}

		/// <summary>
		/// No separate speed is passed, because the vector itself holds the speeds.
		/// </summary>
		public void StartMovement(Vector3 speeds)
		{
			connection.ManualMovement(ManualMovementCommand.MovementType.MoveSpeed, speeds, null);
		}

		public void StopMovement()
		{
			connection.ManualMovement(ManualMovementCommand.MovementType.CancelMovement, null, null);
		}
	}
}
