using DRAVOLIA.ControlSystem.Core.Logging;
using DRAVOLIA.ControlSystem.Core.SharedMemory;
using DRAVOLIA.Geometry;
using DRAVOLIA.Util;
using System.ComponentModel.Composition;

namespace DRAVOLIA.ControlSystem.Core.Machine
{
	/// <summary>
	/// Shared service that reads the connection's shared memory for the heads of the machine.
	/// </summary>
	[Export]
	[PartCreationPolicy(CreationPolicy.Shared)]
	public class HeadService
	{
		private readonly Machine machine;
		private readonly Connection connection;

		[ImportingConstructor]
		internal HeadService(Machine machine, Connection connection)
		{
			this.machine = machine;
			this.connection = connection;
		}

		/// <summary>
		/// Moves the heads to the axis positions the controller keeps in shared memory. In
		/// simulation the simulated parts move the heads, so they are left where they are.
		/// </summary>
		public void UpdateHeadPositions()
		{
			if(StartupArgsProcessor.Args.Simulation)
				return;

			SharedMemoryDefinition sharedData = connection.SharedMemory;

			foreach(Head head in machine.Heads)
			{
				head.Position = new Vector3(sharedData.x.info.position, sharedData.y.info.position, sharedData.z.info.position);
			}
		}
	}
}
