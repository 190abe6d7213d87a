/*
 * Shows user messages as task dialogs on the UI thread. ShowMessage marshals the work through the
 * application dispatcher and picks an owner window. The owner is the main window if one is
 * registered; otherwise a temporary hidden, minimized window is created for the call and closed
 * afterwards. The dialog takes its icon and, when the message has no title, its title from the
 * severity. The exception text goes into the expanded section, and the dialog has a single custom
 * Close button.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows;
using DRAVOLIA.ControlSystem.Core.Logging;
using DRAVOLIA.ControlSystem.Core.Messaging;
using DRAVOLIA.ControlSystem.GUI.Properties;
using TaskDialogInterop;

namespace DRAVOLIA.ControlSystem.GUI.Messaging
{
    [Export(typeof(IMessaging))]
    public class MessagingService : IMessaging
    {
        public void ShowMessage(UserMessage message)
        {
            // Dispatcher.Invoke is synchronous, so a caller on any thread waits until the
            // delegate, including the dialog call, has finished.
            Application.Current.Dispatcher.Invoke(() =>
            {
                bool closeWindow = false;
                var parentWindow = Application.Current.MainWindow;
                // if this is the first window, we need to create some window to show the message
                if (parentWindow == null)
                {
                    // This path is taken, for example, by App's already-running warning, which is
                    // shown before any main window is registered; the temporary window is closed
                    // right after the dialog call.
                    parentWindow = new Window() { Visibility = Visibility.Hidden, WindowState = WindowState.Minimized };
                    parentWindow.Show();
                    closeWindow = true;
                }

                ShowMessageInternal(message, parentWindow);

                if(closeWindow)
                    parentWindow.Close();
            });
        }

        void ShowMessageInternal(UserMessage message, Window parentWindow)
        {
            TaskDialog.Show(new TaskDialogOptions
            {
                MainIcon = SeverityToIcon(message.Severity),
                Title = message.Title ?? GetDefaultTitle(message.Severity),
                MainInstruction = message.Message,
                Content = message.Detail,
                ExpandedInfo = message.Exception?.ToString(),
                Owner = parentWindow,
                CustomButtons = new[] { Messages.Close },
            });
        }

        /// <summary>
        /// Trace and Debug get the shield icon, UserTrace and Info the information icon. A severity
        /// outside the listed cases throws, and the exception escapes through the dispatcher call
        /// to ShowMessage's caller.
        /// </summary>
        VistaTaskDialogIcon SeverityToIcon(Severity severity)
        {
            switch (severity)
            {
                case Severity.Trace:
                case Severity.Debug:
                    return VistaTaskDialogIcon.Shield;
                case Severity.UserTrace:
                case Severity.Info:
                    return VistaTaskDialogIcon.Information;
                case Severity.Warning:
                    return VistaTaskDialogIcon.Warning;
                case Severity.Error:
                case Severity.Fatal:
                    return VistaTaskDialogIcon.Error;
                default:
                    throw new ArgumentOutOfRangeException(nameof(severity), severity, null);
            }
        }

        /// <summary>
        /// UserTrace shares the Debug title even though it uses the information icon.
        /// </summary>
        string GetDefaultTitle(Severity severity)
        {
            switch (severity)
            {
                case Severity.Trace:
                case Severity.Debug:
                case Severity.UserTrace:
                    return Messages.Debug;
                case Severity.Info:
                    return Messages.Info;
                case Severity.Warning:
                    return Messages.Warning;
                case Severity.Error:
                    return Messages.Error;
                case Severity.Fatal:
                    return Messages.Fatal;
                default:
                    throw new ArgumentOutOfRangeException(nameof(severity), severity, null);
            }
        }
    }
}
