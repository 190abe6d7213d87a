/*
 * Mutable record of one program run: the program, its start configuration, its Idle, Executing or
 * Paused state, and its progress through the program's command list.
 */
using DRAVOLIA.ControlSystem.Core.Cnc;
using DRAVOLIA.ControlSystem.Core.Cnc.Commands;
using DRAVOLIA.ControlSystem.Core.Machine.StartConfig;
using System;

namespace DRAVOLIA.ControlSystem.Core.Machine.Cnc
{
	public class CncProgramExecutionState
	{
		public enum ExecutionState
		{
			Idle,
			Executing,
			Paused
		}

		public CncProgram CncProgram { get; }
		public StartConfiguration StartConfiguration { get; }
		public ExecutionState CurrentState { get; internal set; }

		/// <summary>
		/// Reads the command at CurrentCommandIndex, which starts at the first command.
		/// </summary>
		public CommandBase CurrentCommand => CncProgram.Definition.Commands[CurrentCommandIndex];

		public int CurrentCommandIndex { get; private set; } = 0;
		public float CurrentCommandPercentage { get; private set; } = 0;

		public TimeSpan TimeElapsed { get; set; } = TimeSpan.Zero;

		public CncProgramExecutionState(CncProgram program, StartConfiguration startConfig)
		{
			CncProgram = program;
			StartConfiguration = startConfig;
		}

		/// <summary>
		/// Index and percentage are set in one call so they change together; commandComplete is
		/// stored exactly as given.
		/// </summary>
		internal void UpdateState(int commandIndex, float commandComplete)
		{
			CurrentCommandIndex = commandIndex;
			CurrentCommandPercentage = commandComplete;
		}
	}
}
