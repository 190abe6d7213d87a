/*
 * Observable list of machine commands, so bound views see each addition and removal.
 */
using System.Collections.ObjectModel;

namespace DRAVOLIA.ControlSystem.Core.Machine.Command
{
	public class MachineCommandBatch
	{
		public ObservableCollection<MachineCommand> Commands { get; } = new ObservableCollection<MachineCommand>();
	}
}
