/*
 * View model for choosing and editing start configurations. It keeps one
 * StartConfigurationViewModel per configuration held by the start-configuration service, adds and
 * removes wrappers as that collection changes, and follows the service's current configuration
 * through an event listener. Edits issued by the window act on the service's current model
 * directly, and the wrappers see them through the model's PropertyChanged. A second listener
 * raises IsProgramSet again whenever the current CNC program changes.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Collections.Specialized;
using System.Windows.Input;
using DRAVOLIA.ControlSystem.GUI.Util;
using DRAVOLIA.ControlSystem.Core.Machine;
using DRAVOLIA.ControlSystem.Core.Machine.StartConfig;
using DRAVOLIA.ControlSystem.Core.Util;
using DRAVOLIA.Geometry;
using DRAVOLIA.WPFUtil;
using DRAVOLIA.WPFUtil.Command;
using System.Windows;
using DRAVOLIA.ControlSystem.Core.Cnc;
using DRAVOLIA.ControlSystem.Core.Event;
using DRAVOLIA.Util;

namespace DRAVOLIA.ControlSystem.GUI.View.StartConfig
{
    [Export, PartCreationPolicy(CreationPolicy.Shared)]
    internal class SelectStartConfigurationViewModel : NotifyBase
    {
        private readonly Machine machine;

        private readonly IStartConfigurationService startConfigService;
        private readonly ICurrentStartConfigurationService currentStartConfigService;
        private readonly IFormatter formatter;
        private readonly CncProgramService cncService;

        private readonly DelegateEventListener<CurrentCncProgramChangedEvent> programChangedListener;
        private readonly DelegateEventListener<CurrentStartConfigurationChangedEvent> startConfigChangedListener;

        public bool IsProgramSet => cncService.CurrentProgram != null;

        public ObservableCollection<StartConfigurationViewModel> StartConfigurations { get; set; } =
            new ObservableCollection<StartConfigurationViewModel>();

        private StartConfigurationViewModel current;

        /// <summary>
        /// Setting a wrapper first makes its model the service's current configuration, then stores
        /// it and notifies; a null value skips the service call.
        /// </summary>
        public StartConfigurationViewModel Current
        {
            get { return current; }
            set
            {
                value?.SetAsCurrent();

                SetProperty(ref current, value);
            }
        }

        public ICommand AddConfigurationCommand { get; }

        public ICommand RemoveCurrentConfigurationCommand { get; }

        /// <summary>
        /// The model the edit methods change, read from the service on each access rather than
        /// taken from Current.
        /// </summary>
        private StartConfiguration CurrentModel => currentStartConfigService.Current;


        [ImportingConstructor]
        public SelectStartConfigurationViewModel(IStartConfigurationService startConfigService,
            ICurrentStartConfigurationService currentStartConfigService, Machine machine,
            IFormatter formatter, CncProgramService cncService, IEventDispatcher eventDispatcher)
        {
            this.startConfigService = startConfigService;
            this.currentStartConfigService = currentStartConfigService;
            this.machine = machine;
            this.formatter = formatter;
            this.cncService = cncService;

            programChangedListener = new DelegateEventListener<CurrentCncProgramChangedEvent>(eventDispatcher,
                _ => OnPropertyChanged(nameof(IsProgramSet)));

            startConfigChangedListener = new DelegateEventListener<CurrentStartConfigurationChangedEvent>(
                eventDispatcher, _ => Current = GetCurrent());

            // The wrappers must exist before GetCurrent runs, since it throws when none of them
            // wraps the service's current configuration.
            startConfigService.Configurations.ForEach(AddConfigToCollection);

            Current = GetCurrent();

            ((INotifyCollectionChanged) startConfigService.Configurations).CollectionChanged += Configurations_CollectionChanged;

            // Only the service's list is changed here; the collection-changed handler then adds
            // the matching wrapper.
            AddConfigurationCommand = new SimpleCommand(_ => startConfigService.AddConfiguration(
                new StartConfiguration()));

            RemoveCurrentConfigurationCommand = new SimpleCommand(_ => Current.Remove());
        }

        /// <summary>
        /// First throws InvalidOperationException if no wrapper matches the service's current
        /// configuration.
        /// </summary>
        private StartConfigurationViewModel GetCurrent() => StartConfigurations.First(c => c.IsCurrent());

        private void Configurations_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Wrappers are matched to removed models through IsWrapper; new models are appended at
            // the end, whatever their index in the source list.
            e.OldItems.ForEach<StartConfiguration>(toRemove =>
                StartConfigurations.RemoveAll(viewModel => viewModel.IsWrapper(toRemove)));

            e.NewItems.ForEach<StartConfiguration>(AddConfigToCollection);
        }

        private void AddConfigToCollection(StartConfiguration config)
        {
            StartConfigurations.Add(new StartConfigurationViewModel(config, startConfigService,
                currentStartConfigService, formatter));
        }

        public void SetCurrentLocationToHeadPosition()
        {
            // Only the first head is used, so Heads must hold at least one.
            var head = machine.Heads[0];

            CurrentModel.Location = head.Position;
        }

        public void ClearCurrentRotation()
        {
            SetCurrentRotation(Angle.Zero);
        }

        public void SetCurrentRotation(Angle rotation)
        {
            CurrentModel.Rotation = rotation;
        }

        public void RotateCurrent(Angle deltaRot)
        {
            SetCurrentRotation(CurrentModel.Rotation + deltaRot);
        }

        public void MoveCurrentLocation(double xDelta, double yDelta, double zDelta = 0)
        {
            // Relative move: adds the deltas to the location, with Z defaulting to 0.
            CurrentModel.Location += new Vector3(xDelta, yDelta, zDelta);
        }

        public void SetCurrentLocation(double xPos, double yPos, double zPos)
        {
            CurrentModel.Location = new Vector3(xPos, yPos, zPos);
        }

        public void MoveCurrentByPartSize(double xSize, double ySize)
        {
            // Without a loaded program there is no part to measure, so the call does nothing.
            if (cncService.CurrentProgram == null) return;

            var definition = cncService.CurrentProgram.Definition;
            // The box is computed for the program as placed by the current start configuration.
            var boundingRect = CncProgramUtils.CalculateBoundingBox(definition, CurrentModel);
            var size = boundingRect.Size;

            // Moves by multiples of the part size in X and Y only: a 100 by 50 part with factors 1
            // and -2 moves by (100, -100, 0).
            MoveCurrentLocation(size.X * xSize, size.Y * ySize);
        }
    }
}
