/*
 * Holds the current culture and an observable list of available cultures, resolves a key in an
 * optional culture, and tests whether a key exists.
 */
using System.Collections.ObjectModel;
using System.Globalization;

namespace DRAVOLIA.ControlSystem.Core.I18n
{
    public interface ILocalizationService
    {
        CultureInfo CurrentCulture { get; set; }
        ObservableCollection<CultureInfo> AvailableCultures { get; }

        object Localize(string key, CultureInfo culture = null);

        bool HasLocalization(string key);
    }
}
