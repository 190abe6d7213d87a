/*
 * Mirrors the application log as view models and exposes them through a filtered collection view
 * for the log list. Existing entries are copied in the constructor, and later additions arrive
 * through the log's CollectionChanged event, so this list only gains entries. The four filter
 * setters store their values in one CollectionViewFilter under their own names. FilterFunc reads
 * them back under the same names to decide which entries stay visible.
 */
using DRAVOLIA.ControlSystem.Core.Logging;
using DRAVOLIA.ControlSystem.GUI.Util;
using DRAVOLIA.Util;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;

namespace DRAVOLIA.ControlSystem.GUI.View.Log
{
    /// <summary>
    /// ViewModel for log list
    /// </summary>
    [Export]
    public class LogListViewModel : NotifyBase
    {

        //representing visible entries in view
        public System.ComponentModel.ICollectionView Entries
        {
            get;
        }

        private LogEntryViewModel selectedEntry;
        public LogEntryViewModel SelectedEntry
        {
            get
            {
                return selectedEntry;
            }
            set
            {
                SetProperty(ref selectedEntry, value);
            }
        }

        private CollectionViewFilter<LogEntryViewModel> LogFilter { get; }

        public string FilterMessage
        {
            set
            {
                LogFilter.SetValue(nameof(FilterMessage), value);
            }
        }

        public Severity? FilterSeverity
        {
            set
            {
                LogFilter.SetValue(nameof(FilterSeverity), value);
            }
        }

        public DateTime? FilterFrom
        {
            set
            {
                LogFilter.SetValue(nameof(FilterFrom), value);
            }
        }
        public DateTime? FilterTo
        {
            set
            {
                LogFilter.SetValue(nameof(FilterTo), value);
            }
        }

        //Storage for all log entries
        private readonly ObservableCollection<LogEntryViewModel> logEntries = new ObservableCollection<LogEntryViewModel>();

        [ImportingConstructor]
        public LogListViewModel(DRAVOLIA.ControlSystem.Core.Logging.Log log)
        {
            // Entries already in the log are wrapped first; later additions come through the
            // CollectionChanged handler.
            log.Entries.ForEach(AddEntry);
            log.Entries.CollectionChanged += Entries_CollectionChanged;

            Entries = new System.Windows.Data.ListCollectionView(logEntries);
            LogFilter = new CollectionViewFilter<LogEntryViewModel>(Entries)
            {
                FilterFunc = FilterFunc
            };
            Entries.Filter = LogFilter.Filter;
        }

        private void Entries_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            var newEntries = e.NewItems;
            // Removals and resets carry no new items and are ignored, so entries removed from the
            // log stay in this list.
            if (newEntries == null)
            {
                return;
            }
            newEntries.ForEach<LogEntry>(AddEntry);
        }

        private void AddEntry(LogEntry entry)
        {
            logEntries.Add(new LogEntryViewModel(entry));
        }

        /// <summary>
        /// Returns false on the first failing check and null when all pass. Severity passes when
        /// the filter severity is less than or equal to the entry's, so entries of equal or higher
        /// enum value are shown.
        /// </summary>
        public bool? FilterFunc(CollectionViewFilter<LogEntryViewModel> filter, LogEntryViewModel item)
        {
            if (!filter.Contains(nameof(FilterMessage), item.Message, StringComparison.CurrentCultureIgnoreCase))
            {
                return false;
            }

            if (!filter.Pass<Severity?, Severity>(nameof(FilterSeverity), item.Severity, (f, v) => f.Value <= v))
            {
                return false;
            }

            // Both date bounds are exclusive: with FilterFrom at 10:00, an entry logged exactly at
            // 10:00 fails because 10:00 < 10:00 is false. FilterTo likewise drops entries at
            // exactly its time.
            if (!filter.Pass<DateTime?, DateTime>(nameof(FilterFrom), item.DateTime, (f, v) => f < v))
            {
                return false;
            }

            if (!filter.Pass<DateTime?, DateTime>(nameof(FilterTo), item.DateTime, (f, v) => f > v))
            {
                return false;
            }
            return null;
        }
    }
}
