/*
 * Hands the localization service's culture list to the language picker.
 */
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Globalization;
using DRAVOLIA.ControlSystem.Core.I18n;
using DRAVOLIA.ControlSystem.GUI.Util;

namespace DRAVOLIA.ControlSystem.GUI.View.Localization
{
    [Export]
    public class LanguageSelectViewModel : NotifyStorage
    {
        public ObservableCollection<CultureInfo> AvailableCultures { get; }

        [ImportingConstructor]
        public LanguageSelectViewModel(ILocalizationService localizationService)
        {
            // This is the service's own collection instance, so any change made to it shows up in
            // the bound list.
            AvailableCultures = localizationService.AvailableCultures;
        }
    }
}
