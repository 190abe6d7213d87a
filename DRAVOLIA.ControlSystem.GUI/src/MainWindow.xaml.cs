/*
 * The main window is exported to the composition container as the startup point and receives the
 * event dispatcher through its importing constructor. When the user closes it, a
 * PreviewApplicationClosingEvent is dispatched first. The close is cancelled if a listener
 * requested cancellation.
 */
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using DRAVOLIA.ControlSystem.Core.Event;
using DRAVOLIA.ControlSystem.Core.Lifecycle;
using DRAVOLIA.ControlSystem.GUI.WPF;

namespace DRAVOLIA.ControlSystem.GUI
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    [Export(typeof(IStartupPoint))]
    public partial class MainWindow : IStartupPoint
    {
        protected readonly IEventDispatcher eventDispatcher; 

        [ImportingConstructor]
        public MainWindow(IEventDispatcher eventDispatcher)
        {
            this.eventDispatcher = eventDispatcher;
            InitializeComponent();
        }
        
        public void Run()
        {
            // Registering the window here lets later message dialogs use it as their owner instead
            // of creating a temporary window.
            Application.Current.MainWindow = this;
            Show();
        }

        void Window_Closing(object sender, CancelEventArgs e)
        {
            var applicationClosingEvent = new PreviewApplicationClosingEvent();
            eventDispatcher.DispatchEvent(applicationClosingEvent);
            if (applicationClosingEvent.CancelRequested)
                e.Cancel = true;
        }
    }
}
