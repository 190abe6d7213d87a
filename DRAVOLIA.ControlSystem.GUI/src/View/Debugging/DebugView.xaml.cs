/*
 * Code-behind for a debugging panel whose click handlers each forward to one diagnostic action.
 * Four buttons call static SharedMemoryCommunication methods directly. Other handlers change the
 * accent from a typed name, resolve the event dispatcher from ContainerService and print its
 * listeners, or ask the SOS service for a package and report its location. No state is kept
 * between clicks, so the handlers can be used in any order.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using MahApps.Metro;
using DRAVOLIA.ControlSystem.Core;
using DRAVOLIA.ControlSystem.Core.Diagnostics;
using DRAVOLIA.ControlSystem.Core.Event;
using DRAVOLIA.ControlSystem.Core.Logging;
using DRAVOLIA.ControlSystem.Core.Messaging;
using DRAVOLIA.ControlSystem.Core.SharedMemory;
using DRAVOLIA.Util;

namespace DRAVOLIA.ControlSystem.GUI.View.Debugging
{
    /// <summary>
    /// Interaction logic for DebugView.xaml
    /// </summary>
    public partial class DebugView
    {
        public DebugView()
        {
            InitializeComponent();
        }

        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            SharedMemoryCommunication.ShowInfoWin();
        }

        private void ButtonBase2_OnClick(object sender, RoutedEventArgs e)
        {
            SharedMemoryCommunication.Write();
        }

        private void ButtonBase3_OnClick(object sender, RoutedEventArgs e)
        {
            SharedMemoryCommunication.Write2();
        }

        private void ButtonBase4_OnClick(object sender, RoutedEventArgs e)
        {
            SharedMemoryCommunication.Write3();
        }

        /// <summary>
        /// Unlike DebugUtils.NextStyle, which keeps BaseLight, this handler applies the typed
        /// accent with the BaseDark theme. The dialog opens with an empty default answer.
        /// </summary>
        private void ChangeAccent(object sender, RoutedEventArgs e)
        {
            var dialog = new StringInputDialog("Choose accent", "");
            // ShowDialog returns bool?, and only an explicit true from OK applies the accent. A name
            // that is no accent changes nothing.
            if (dialog.ShowDialog() == true && ThemeManager.GetAccent(dialog.Answer) is Accent accent)
                ThemeManager.ChangeAppStyle(Application.Current, accent, ThemeManager.GetAppTheme("BaseDark"));
        }

        private void PrintListeners(object sender, RoutedEventArgs e)
        {
             // The dispatcher is resolved from the container on every click, so the listeners
             // printed are the ones registered at that moment.
             var dispatcher = ContainerService.GetExportedValue<IEventDispatcher>().Cast<EventDispatcher>();
             dispatcher.PrintListeners();
        }

        private void CreateSos(object sender, RoutedEventArgs e)
        {
             // The package's location is read from FullName on the returned value and is shown to
             // the user as an Info-severity message.
             var info = ContainerService.GetExportedValue<ISosService>().CreateSosPackage();
             MessagingUtils.ShowMessage(new UserMessage(Severity.Info, $"Sos package created at {info.FullName}"));
        }
    }
}
