/*
 * Hosts the program load views in a tab control and turns their events into navigation. It is one
 * shared, auto-created instance. As items join the tab control's default view, each one is wired
 * so that CncFileLoaded exits the view and then dispatches a CncProgramLoadedEvent, and
 * RequestClose only exits. Exiting calls the Exit action set by the host.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Specialized;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Windows.Data;
using DRAVOLIA.ControlSystem.Core;
using DRAVOLIA.ControlSystem.Core.Event;
using DRAVOLIA.ControlSystem.Core.Lifecycle;
using DRAVOLIA.ControlSystem.Core.Modularity;
using DRAVOLIA.ControlSystem.GUI.Properties;
using DRAVOLIA.ControlSystem.GUI.WPF.View;

namespace DRAVOLIA.ControlSystem.GUI.View.Cnc
{
    /// <summary>
    /// Interaction logic for CncLoadManager.xaml
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.Shared)]
    [AutoCreate]
    public partial class CncLoadManager : IExitableView
    {
        [Import]
        private IEventDispatcher eventDispatcher;

        public Action Exit { get; set; }

        public CncLoadManager()
        {
            ContainerService.SatisfyImportsOnce(this);

            InitializeComponent();

            // The tab items are watched through their default collection view. Each item added
            // from here on is wired in ViewOnCollectionChanged.
            var view = CollectionViewSource.GetDefaultView(CncLoadTabControl.Items);
            view.CollectionChanged += ViewOnCollectionChanged;
        }
        
        private void ViewOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Removals and resets carry no NewItems and are ignored. Handlers attached earlier are
            // never detached.
            if (e.NewItems == null) return;
            // Attach to all program load views
            foreach (var newItem in e.NewItems)
            {
                var loadType = newItem as ICncFileLoadType;
                if (loadType == null)
                {
                    // An item of another type fails an assertion in debug builds and is skipped
                    // otherwise.
                    Debug.Fail($"The view has to implement {typeof(ICncFileLoadType).FullName}!");
                    continue;
                }
                loadType.CncFileLoaded += (sender1, args) => CncFileLoaded();
                loadType.RequestClose += (sender1, args) => GoBack();
            }
        }

        private void CncFileLoaded()
        {
            // The view is left first. The loaded event is dispatched afterwards.
            GoBack();
            eventDispatcher.DispatchEvent(new CncProgramLoadedEvent());
        }

        private void GoBack()
        {
            Exit?.Invoke();
        }
    }
}
