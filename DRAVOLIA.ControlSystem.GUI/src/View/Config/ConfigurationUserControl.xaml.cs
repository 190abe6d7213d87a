/*
 * Shows every setting from all registered configurations in an editable, filterable grid and
 * writes edits back into the configuration sections. Each settings property becomes one
 * SettingElementViewModel. These are kept sorted by name in settingProperties and exposed through
 * the filtered Elements view, alongside a module list for the filter. Grid edits go through
 * UpdateConfiguration into SettingElementViewModel.OnValueChanged, which converts the text and
 * stores it in the section. Nothing reaches storage until the save button calls
 * SaveAllConfigurations. The settingsLoaded flag decides whether a load first reloads every
 * configuration, which discards in-memory values.
 */
using DRAVOLIA.ControlSystem.Core;
using DRAVOLIA.ControlSystem.Core.Authorization;
using DRAVOLIA.ControlSystem.Core.Configuration;
using DRAVOLIA.ControlSystem.Core.Event;
using DRAVOLIA.ControlSystem.Core.I18n;
using DRAVOLIA.ControlSystem.Core.Logging;
using DRAVOLIA.ControlSystem.Core.Messaging;
using DRAVOLIA.ControlSystem.GUI.Util;
using DRAVOLIA.Util;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Configuration;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using ConfigurationSection = DRAVOLIA.ControlSystem.Core.Configuration.ConfigurationSection;
using Forms = System.Windows.Forms;
using Message = DRAVOLIA.ControlSystem.GUI.Properties.Messages;

namespace DRAVOLIA.ControlSystem.GUI.View.Config
{
    /// <summary>
    /// Interaction logic for ConfigurationUserControl.xaml
    /// </summary>
    public partial class ConfigurationUserControl : UserControl
    {
        /// <summary>
        /// Filtered view over settingProperties that the grid binds to; its Filter delegate is
        /// wired to the Filter object in the constructor.
        /// </summary>
        public ICollectionView Elements
        {
            get;
        }
        /// <summary>
        /// Module choices for filtering, rebuilt on each load: the empty pair first, then each
        /// distinct module name in the order the sections are listed.
        /// </summary>
        public ObservableCollection<ValueLabelPair<string>> AvailableModules
        {
            get;
        } = new ObservableCollection<ValueLabelPair<string>>();

        public CollectionViewFilter<SettingElementViewModel> Filter
        {
            get;
        }

        private readonly ObservableCollection<SettingElementViewModel> settingProperties = new ObservableCollection<SettingElementViewModel>();
        /// <summary>
        /// Starts true, so loads from the constructor or from events use the configurations as they
        /// are. Only ReloadSettings clears it, which forces ReloadAllConfigurations before the rows
        /// are rebuilt.
        /// </summary>
        private bool settingsLoaded = true;

        [Import]
        protected IEventDispatcher eventDispatcher;

        [Import]
        protected ILocalizationService localizationService;

        [Import]
        protected IConfigurationManager ConfigManager
        {
            get;
            set;
        }

        [Import]
        protected IMessaging Messaging
        {
            get;
            set;
        }

        public ConfigurationUserControl()
        {
            // Imports must be satisfied first, because the listeners below need eventDispatcher
            // and LoadSettings needs ConfigManager and localizationService.
            ContainerService.SatisfyImportsOnce(this);
            Elements = new ListCollectionView(settingProperties);
            Filter = new CollectionViewFilter<SettingElementViewModel>(Elements)
            {
                FilterFunc = FilterFunc
            };
            Elements.Filter = Filter.Filter;
            // Registering a configuration or changing permissions rebuilds the rows without
            // reloading, since settingsLoaded is still true at that point.
            eventListener = new DelegateEventListener<ConfigurationRegisteredEvent>(eventDispatcher, _ => LoadSettings());
            permChangedListener = new DelegateEventListener<PermissionsChangedEvent>(eventDispatcher, _ => LoadSettings());

            InitializeComponent();
            LoadSettings();
        }



        /// <summary>
        /// Each check reads the filter value stored under the named key, so whatever sets filter
        /// values must use the keys Name, StringValue, Module and Section. Name, value and section
        /// match case-insensitively by substring; module matches by equality. A failing check
        /// returns false; when all pass the result is null rather than true.
        /// </summary>
        private bool? FilterFunc(CollectionViewFilter<SettingElementViewModel> filter, SettingElementViewModel obj)
        {
            if (!filter.Contains(nameof(obj.Name), obj.Name, StringComparison.CurrentCultureIgnoreCase))
            {
                return false;
            }

            if (!filter.Contains(nameof(obj.StringValue), obj.StringValue, StringComparison.CurrentCultureIgnoreCase))
            {
                return false;
            }

            if (!filter.Equals(nameof(obj.Module), obj.Module))
            {
                return false;
            }

            if (!filter.Contains(nameof(obj.Section), obj.Section, StringComparison.CurrentCultureIgnoreCase))
            {
                return false;
            }
            return null;
        }

        protected readonly DelegateEventListener<ConfigurationRegisteredEvent> eventListener;

        protected readonly DelegateEventListener<PermissionsChangedEvent> permChangedListener;

        /// <summary>
        /// Rebuilds the grid rows from ConfigManager.Configurations: each property of each section
        /// becomes one view model, read from the section's current values.
        /// </summary>
        private void LoadSettings()
        {
            if (!settingsLoaded)
            {
                ConfigManager.ReloadAllConfigurations();
            }
            // Old rows are cleared first so that repeated loads triggered by events never
            // duplicate entries.
            settingProperties.Clear();
            var futureSettingProperties = new List<SettingElementViewModel>();
            var sections = ConfigManager.Configurations;
            foreach (var config in sections) //collecting elements
            {
                config.Settings.Properties.ForEach<SettingsProperty>(p => futureSettingProperties.Add(new SettingElementViewModel(p, config, localizationService)));
            }
            // Sorting happens on a plain list before the rows are added, because
            // ObservableCollection has no sort. string.CompareTo is culture-sensitive, so "alpha"
            // sorts before "Beta" under common cultures, unlike an ordinal comparison.
            futureSettingProperties.Sort((x, y) => x.Name.CompareTo(y.Name));
            futureSettingProperties.ForEach(settingProperties.Add);

            AvailableModules.Clear();
            // The empty pair comes first so the module filter can be set to no module.
            AvailableModules.Add(ValueLabelPair<string>.Empty);
            sections.Select(s => s.SectionPath.ModuleName).Distinct().Select(s => new ValueLabelPair<string>(s)).ForEach(AvailableModules.Add);

            settingsLoaded = true;
        }

        /// <summary>
        /// Writes every configuration to storage. settingsLoaded stays true, so a later
        /// event-driven load keeps the saved values without reloading.
        /// </summary>
        private void SaveSettings()
        {
            ConfigManager.SaveAllConfigurations();
            settingsLoaded = true;
        }

        /// <summary>
        /// File and folder path settings are edited through a dialog instead of inline text. The
        /// inline edit is cancelled, and a new value is stored only when the dialog closes with OK;
        /// any other result leaves the setting unchanged.
        /// </summary>
        private void dataGrid_BeginningEdit(object sender, DataGridBeginningEditEventArgs e)
        {
            var editedElement = (SettingElementViewModel)e.Row.DataContext;

            if (editedElement.PropertyType == typeof(FilePathSetting))
            {
                e.Cancel = true;
                var fileDialog = new Forms.OpenFileDialog()
                {
                    Filter = @"|TODO"
                };
                var result = fileDialog.ShowDialog();
                if (result != Forms.DialogResult.OK)
                {
                    return;
                }
                var newFilePath = fileDialog.FileName;
                UpdateConfiguration(editedElement, newFilePath);
            }

            if (editedElement.PropertyType == typeof(FolderPathSetting))
            {
                e.Cancel = true;
                var folderDialog = new Forms.FolderBrowserDialog();
                var result = folderDialog.ShowDialog();
                if (result != Forms.DialogResult.OK)
                {
                    return;
                }
                var newFolderPath = folderDialog.SelectedPath;
                UpdateConfiguration(editedElement, newFolderPath);
            }
        }

        /// <summary>
        /// Commits a typed value and ignores cancelled edits. The editing element is cast to
        /// TextBox, so this handler expects text cells.
        /// </summary>
        private void dataGrid_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            if (e.EditAction == DataGridEditAction.Cancel)
            {
                return;
            }

            var row = e.Row;
            var editedElement = (SettingElementViewModel)row.DataContext;
            var newValue = ((TextBox)e.EditingElement).Text;
            // A failing conversion, such as "abc" for an int setting, throws from OnValueChanged
            // before the section is touched. The edit is then cancelled and a warning shown, so
            // the old value stays.
            try
            {
                UpdateConfiguration(editedElement, newValue);
            }
            catch (Exception ex)
            {
                DataGrid.CancelEdit();
                Messaging.ShowMessage(
                    new UserMessage(Severity.Warning, Message.WrongFormat, Message.WrongFormatDetail, ex));
            }
        }

        private void UpdateConfiguration(SettingElementViewModel element, string value)
        {
            element.OnValueChanged(value);
        }

        /// <summary>
        /// Clearing the flag first makes LoadSettings reload all configurations from storage,
        /// discarding unsaved edits.
        /// </summary>
        private void ReloadSettings()
        {
            settingsLoaded = false;
            LoadSettings();
        }

        private void loadButton_Click(object sender, RoutedEventArgs e)
        {
            ReloadSettings();
        }

        private void saveButton_Click(object sender, RoutedEventArgs e)
        {
            SaveSettings();
            Messaging.ShowMessage(new UserMessage(Severity.Info, Message.SettingsSaved));
        }
    }

    /// <summary>
    /// View-model for one setting in configuration view
    /// </summary>
    public class SettingElementViewModel : NotifyBase
    {
        /// <summary>
        /// Section holding this setting's value; Name is the index used to read and write it in the
        /// section's Settings.
        /// </summary>
        protected readonly ConfigurationSection configSection;
        protected readonly SettingsProperty settingsProperty;
        protected readonly ILocalizationService localizationService;

        public string Name
        {
            get
            {
                return settingsProperty.Name;
            }
        }

        public string Module
        {
            get
            {
                return configSection.SectionPath.ModuleName;
            }
        }
        public string Section
        {
            get
            {
                return configSection.SectionPath.Section;
            }
        }
        public Type PropertyType
        {
            get
            {
                return settingsProperty.PropertyType;
            }
        }

        /// <summary>
        /// Set once in the constructor from localization; null when no localized text exists for
        /// the setting.
        /// </summary>
        public string Description
        {
            get;
        }

        /// <summary>
        /// Text form of the current value as produced by the type converter, or null when the
        /// stored value is null.
        /// </summary>
        private string stringValue;

        public string StringValue
        {
            get
            {
                return stringValue;
            }

            set
            {
                SetProperty(ref stringValue, value);
            }
        }

        public SettingElementViewModel(SettingsProperty prop, ConfigurationSection configSection, ILocalizationService localizationService)
        {
            // Fields are assigned before LoadStringValue and LoadDescription run, since both read
            // Name, PropertyType, the section or the localization service.
            settingsProperty = prop;
            this.configSection = configSection;
            this.localizationService = localizationService;
            StringValue = LoadStringValue();
            Description = LoadDescription();
        }

        private string LoadDescription()
        {
            // The localization key is "conf_" followed by the setting name, e.g. "conf_Timeout"
            // for a setting named Timeout.
            string id = "conf_" + settingsProperty.Name;
            if (!localizationService.HasLocalization(id))
            {
                return null;
            }
            return localizationService.Localize(id) as string;
        }

        private string LoadStringValue()
        {
            var value = configSection.Settings[Name];
            if (value == null)
            {
                return null;
            }
            // The TypeDescriptor converter for the declared property type turns the stored object
            // into text, e.g. an int 30 becomes "30".
            var converter = System.ComponentModel.TypeDescriptor.GetConverter(PropertyType);
            return converter.ConvertTo(value, typeof(string)) as string;
        }

        /// <summary>
        /// Converts text back to the property type and stores it in the section; null text stores
        /// null. Conversion runs first, so if ConvertFrom throws, neither the section nor
        /// StringValue changes.
        /// </summary>
        public void OnValueChanged(string newTextValue)
        {
            var newValue =
                newTextValue == null
                ? null
                : System.ComponentModel.TypeDescriptor.GetConverter(PropertyType).ConvertFrom(newTextValue);

            configSection.Settings[Name] = newValue;
            // StringValue keeps the text as entered rather than re-converting the stored value.
            StringValue = newTextValue;
        }
    }
}
