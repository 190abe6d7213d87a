/*
 * Wraps one StartConfiguration for the dialog. Its Name, Location and Rotation properties are
 * loaded from the model, written back by CommitValues and refreshed field by field when the model
 * raises PropertyChanged. It also makes its model current, removes it from the service and tests
 * it against the service's current configuration.
 */
using DRAVOLIA.ControlSystem.GUI.Util;
using DRAVOLIA.ControlSystem.Core.Machine.StartConfig;
using DRAVOLIA.ControlSystem.Core.Util;
using DRAVOLIA.Geometry;
using DRAVOLIA.Util;
using DRAVOLIA.WPFUtil;
using System.ComponentModel;

namespace DRAVOLIA.ControlSystem.GUI.View.StartConfig
{
    internal class StartConfigurationViewModel : NotifyBase
    {
        private readonly IStartConfigurationService startConfigService;
        private readonly ICurrentStartConfigurationService currentStartConfigService;
        private readonly StartConfiguration startConfiguration;
        private readonly IFormatter formatter;

        /// <summary>
        /// One-based for display: a model Index of 0 shows as 1.
        /// </summary>
        public int Index => startConfiguration.Index + 1;

        public Vector3Mutable Location { get; set; }

        public Angle Rotation { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// Uses the model's name, not the edited Name; a null or empty name falls back to the
        /// formatted Index.
        /// </summary>
        public string DisplayName => string.IsNullOrEmpty(startConfiguration.Name)
            ? formatter.Format(Index) : startConfiguration.Name;

        public StartConfigurationViewModel(StartConfiguration startConfiguration,
            IStartConfigurationService startConfigService, ICurrentStartConfigurationService currentStartConfigService,
            IFormatter formatter)
        {
            this.startConfigService = startConfigService;   
            this.currentStartConfigService = currentStartConfigService;     
            this.startConfiguration = startConfiguration;
            this.formatter = formatter;

            startConfiguration.PropertyChanged += StartConfiguration_PropertyChanged;

            LoadValues();
        }

        private void LoadValues()
        {
            Name = startConfiguration.Name;
            Location = startConfiguration.Location;
            Rotation = startConfiguration.Rotation;

            OnPropertiesChanged();
        }

        /// <summary>
        /// Writes the edited values into the model; until this runs, the dialog's edits stay only
        /// in this wrapper.
        /// </summary>
        public void CommitValues()
        {
            startConfiguration.Name = Name;
            startConfiguration.Location = Location;
            startConfiguration.Rotation = Rotation;

            OnPropertiesChanged();
        }

        public void ReloadValues()
        {
            LoadValues();
        }

        private void StartConfiguration_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only the field that changed is reloaded, so uncommitted edits to the other fields
            // survive; any other property name just triggers the notification.
            switch (e.PropertyName)
            {
                case nameof(startConfiguration.Name):
                    Name = startConfiguration.Name;
                    break;
                case nameof(startConfiguration.Location):
                    Location = startConfiguration.Location;
                    break;
                case nameof(startConfiguration.Rotation):
                    Rotation = startConfiguration.Rotation;
                    break;
            }

            OnPropertiesChanged();
        }

        public void SetAsCurrent()
        {
            // Makes this entry the service's current one; the parent view model calls this when
            // its Current is set.
            currentStartConfigService.Current = startConfiguration;
        }

        public void Remove()
        {
            startConfigService.DeleteConfiguration(startConfiguration);
        }

        public bool IsCurrent()
        {
            // True when the service's current configuration == this wrapper's model; the parent
            // uses this to find Current.
            return (currentStartConfigService.Current == startConfiguration);
        }

        // hack unutilized wrapper viewmodels of removed configuration models
        public bool IsWrapper(StartConfiguration config) => startConfiguration == config;
    }
}
