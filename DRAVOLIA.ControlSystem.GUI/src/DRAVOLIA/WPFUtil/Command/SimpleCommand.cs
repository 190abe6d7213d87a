/*
 * Wraps an action as an ICommand that can always execute. Subclasses override CanExecute and call
 * OnCanExecuteChanged so bound controls ask again.
 */
using System;
using System.Windows.Input;

namespace DRAVOLIA.WPFUtil.Command
{
    /// <summary>
    /// Command that runs the given action and can always execute.
    /// </summary>
    public class SimpleCommand : ICommand
    {
        private readonly Action<object> execute;

        public event EventHandler CanExecuteChanged;

        public SimpleCommand(Action<object> execute)
        {
            this.execute = execute;
        }

        public virtual bool CanExecute(object parameter) => true;

        public void Execute(object parameter)
        {
            execute(parameter);
        }

        /// <summary>
        /// Protected, so only a subclass such as TriggerCommand raises the event; with no handlers
        /// attached it does nothing.
        /// </summary>
        protected void OnCanExecuteChanged()
        {
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
