/*
 * Polls and shows diagnostics for one selected machine head at a time. The view fills its
 * ViewModel import from the container, which sets the DataContext. A DispatcherTimer then calls
 * RefreshData every 100 ms while the view is loaded. The view model wraps each machine head once
 * at construction and selects the first. A refresh re-notifies that head's Position and stores the
 * service's current HeadSpeed. Clicking a head makes it current, and the CurrentHead setter keeps
 * every head's IsCurrent flag in step.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using DRAVOLIA.ControlSystem.Core;
using DRAVOLIA.ControlSystem.Core.Diagnostics;
using DRAVOLIA.ControlSystem.Core.Machine;
using DRAVOLIA.Geometry;
using DRAVOLIA.Util;
using UnitsNet;

namespace DRAVOLIA.ControlSystem.GUI.View.Diagnostics
{
    /// <summary>
    /// Interaction logic for DiagnosticsView.xaml
    /// </summary>
    public partial class DiagnosticsView
    {
        [Import]
        public DiagnosticsViewModel ViewModel
        {
            get { return (DiagnosticsViewModel) DataContext; }
            set { DataContext = value; }
        }

        protected readonly TimeSpan refreshInterval = TimeSpan.FromMilliseconds(100);

        protected readonly DispatcherTimer dispatcherTimer = new DispatcherTimer();

        public DiagnosticsView()
        {
            // Imports are satisfied before InitializeComponent, so the DataContext already holds
            // the view model when the XAML bindings are created.
            ContainerService.SatisfyImportsOnce(this);
            InitializeComponent();
            // Tick is raised on the dispatcher thread, so the property notifications from
            // RefreshData reach the bindings on the UI thread.
            dispatcherTimer.Tick += (s, e) => ViewModel.RefreshData();
            dispatcherTimer.Interval = refreshInterval;
            // The timer starts in the constructor as well as on Loaded, so ticks can begin before
            // the view is first loaded.
            dispatcherTimer.Start();
            // Polling stops while the view is unloaded and starts again when it is loaded.
            Unloaded += (s, e) => dispatcherTimer.Stop();
            Loaded += (s, e) => dispatcherTimer.Start();
        }

        private void SelectHead_Click(object sender, RoutedEventArgs e)
        {
            var element = (FrameworkElement) sender;
            // The clicked element's DataContext must be a HeadInfoViewModel, or the cast throws.
            ViewModel.CurrentHead = (DiagnosticsViewModel.HeadInfoViewModel) element.DataContext;
        }
    }

    [Export]
    public class DiagnosticsViewModel : NotifyBase
    {

        /// <summary>
        /// Index, Active and Position read straight through to the wrapped Head, while Speed and
        /// IsCurrent are stored values. Position is re-read by bindings only when UpdatePosition
        /// raises its change notification.
        /// </summary>
        public class HeadInfoViewModel : GUI.Util.NotifyStorage
        {
            protected readonly Head head;

            public Vector3 Position => head.Position;

            public Speed Speed
            {
                get { return Get<Speed>(); }
                set { Set(value); }
            }

            public int Index => head.Index;

            public bool Active => head.Active;

            public bool IsCurrent
            {
                get { return Get<bool>(); }
                set { Set(value); }
            }

            public HeadInfoViewModel(Head head)
            {
                this.head = head;
                UpdatePosition();
            }

            public void UpdatePosition()
            {
                OnPropertyChanged(nameof(Position));
            }
        }

        private HeadInfoViewModel currentHead;

        public HeadInfoViewModel CurrentHead
        {
            get { return currentHead; }
            set
            {
                currentHead = value;
                OnPropertyChanged(nameof(CurrentHead));
                // This runs after the assignment, so exactly the selected head gets IsCurrent
                // true. Setting null clears every flag.
                Heads.ForEach(h => h.IsCurrent = CurrentHead == h);
            }
        }

        public List<HeadInfoViewModel> Heads { get; } = new List<HeadInfoViewModel>();

        protected readonly DiagnosticsService diagnosticsService;

        [ImportingConstructor]
        public DiagnosticsViewModel(Machine machine, DiagnosticsService diagnosticsService)
        {
            this.diagnosticsService = diagnosticsService;
            // Heads is filled once here, and nothing else in this class adds to it.
            machine.Heads.ForEach(h => Heads.Add(new HeadInfoViewModel(h)));
            // With no heads, CurrentHead stays null and RefreshData returns without doing
            // anything.
            CurrentHead = Heads.Count > 0 ? Heads[0] : null;
        }

        public void RefreshData()
        {
            if (CurrentHead == null)
                return;
            CurrentHead.UpdatePosition();
            // HeadSpeed takes no head argument, and its result is stored only on the current head.
            CurrentHead.Speed = diagnosticsService.HeadSpeed();
        }
    }
}
