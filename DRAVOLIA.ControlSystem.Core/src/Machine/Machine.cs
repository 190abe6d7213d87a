/*
 * Shared model of the machine. It holds fixed speed limits and tool size, working dimensions read
 * from settings, the heads, and a state whose changes are broadcast as MachineStateChangedEvent.
 * CNC execution, manual movement and the closing listener all read or set this one state.
 */
using DRAVOLIA.ControlSystem.Core.Event;
using DRAVOLIA.ControlSystem.Core.Properties;
using DRAVOLIA.Geometry;
using DRAVOLIA.Util;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using UnitsNet;

namespace DRAVOLIA.ControlSystem.Core.Machine
{
	[PartCreationPolicy(CreationPolicy.Shared)]
	[Export]
	public class Machine
	{
		public Vector3 MaxSpeeds { get; } = new Vector3(400, 400, 50);
		public Length ToolDiameter { get; } = Length.FromMillimeters(1);

		protected readonly IEventDispatcher eventDispatcher;

		public MachineState CurrentState
		{
			get => currentState;
			set
			{
				// Setting the same state again dispatches nothing, so listeners see only real
				// transitions.
				if(currentState == value)
				return;

				currentState = value;
				eventDispatcher.DispatchEvent(new MachineStateChangedEvent(currentState));
			}
		}

		public IReadOnlyList<Head> Heads => this.heads.AsReadOnly();
		public Vector3 WorkingDimensions { get; private set; }

		public int HeadCount => this.heads.Count;

		private MachineState currentState = MachineState.Idle;

		private readonly List<Head> heads = new List<Head>();

		[ImportingConstructor]
		protected Machine(IEventDispatcher eventDispatcher)
		{
			this.eventDispatcher = eventDispatcher;
			LoadDimensions();
			
			// Heads get 1-based indexes from i + 1, and each starts at (50, 50, 10).
			LoopUtil.UpTo(0, 1).Do(i => heads.Add(new Head() { Index = i + 1, Position = new Vector3(50, 50, 10) }));
		}

		private void LoadDimensions()
		{
			Properties.Machine machineProperties = Properties.Machine.Default;
			WorkingDimensions = new Vector3(machineProperties.Axis0, machineProperties.Axis1, machineProperties.Axis2);
		}
	}
}
