using System;

namespace DRAVOLIA.WPFUtil.Command
{
    /// <summary>
    /// Command whose CanExecute asks the given function; TriggerChange tells bound controls to ask
    /// again.
    /// </summary>
    public class TriggerCommand : SimpleCommand
    {
        private readonly Func<object, bool> canExecute;

        public TriggerCommand(Action<object> execute, Func<object, bool> canExecute) : base(execute)
        {
            this.canExecute = canExecute;
        }

        public override bool CanExecute(object parameter) => canExecute(parameter);

        public void TriggerChange()
        {
            OnCanExecuteChanged();
        }
    }
}
