/*
 * Handles the WPF application's startup, unhandled-exception and exit events. Startup first looks
 * for another running process with the same name and executable path. If one is found, it shows a
 * warning and shuts down with exit code 1. Otherwise it runs a Bootstrapper with the command-line
 * arguments and this assembly as a component source. Any exception during startup is logged as
 * fatal, displayed, and also ends in that error shutdown. Dispatcher exceptions are logged as
 * errors and marked handled, and exit hands control to the application lifecycle's shutdown.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Threading;
using DRAVOLIA.ControlSystem.Core;
using DRAVOLIA.ControlSystem.Core.Lifecycle;
using DRAVOLIA.ControlSystem.Core.Logging;
using DRAVOLIA.ControlSystem.GUI.Messaging;
using DRAVOLIA.ControlSystem.GUI.Properties;

namespace DRAVOLIA.ControlSystem.GUI
{
    public partial class App
    {
        const int ERR_SHUT_CODE = 1;

        void Application_Startup(object sender, StartupEventArgs e)
        {
            try
            {
                if (IsAlreadyOtherInstanceRunning())
                {
                    ErrorShutDown();
                    return;
                }

                var bootstrapper = new Bootstrapper();
                bootstrapper.Run(e.Args, new[]
                {
                    // add any additional assemblies to look for components
                    typeof(App).Assembly
                });
            }
            catch (Exception ex)
            {
                LoggingUtils.LogAndDisplaySafe(new LogEntry(Severity.Fatal, LogSource.Application(), Messages.AppFailedInitialize, null, ex));
                ErrorShutDown();
            }
        }

        static bool IsAlreadyOtherInstanceRunning()
        {
            var otherProcess = PriorProcess();
            if (otherProcess != null)
            {
                new MessagingService().ShowMessage(new Core.Messaging.UserMessage(Severity.Warning, Messages.AppAlreadyRunning));
                return true;
            }

            return false;
        }

        public static Process PriorProcess()
        {
            var curr = Process.GetCurrentProcess();
            var procs = Process.GetProcessesByName(curr.ProcessName);
            // Its own process is excluded by Id, and a same-named process counts only if its
            // executable path matches.
            return procs.Where(p => (p.Id != curr.Id)).FirstOrDefault(p => p.MainModule.FileName == curr.MainModule.FileName);
        }

        void UnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            UnhandledExceptionInternal(e.Exception);
            // Marking the exception handled keeps WPF from ending the application after it has
            // been logged and shown.
            e.Handled = true;
        }

        void UnhandledExceptionInternal(Exception ex)
        {
            var logEntry = new LogEntry(Severity.Error, LogSource.Application(), Messages.UnhandledExceptionOccured, exception: ex);
            LoggingUtils.LogAndDisplaySafe(logEntry);
        }

        void ErrorShutDown()
        {
            Shutdown(ERR_SHUT_CODE);
        }

        void OnExit(object sender, ExitEventArgs e)
        {
            ApplicationLifecycle.OnShutdown();
        }
    }
}
