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

		public void UpdateHeadPosititions()
		{
			SharedMemoryDefinition sharedData = connection.SharedMemory;

			foreach(Head head in machine.Heads)
			{
			}
		}
	}
}
