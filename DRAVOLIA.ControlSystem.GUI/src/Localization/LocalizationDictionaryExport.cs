/*
 * Publishes through a MEF export a localization dictionary built from the GUI's Messages
 * resources, offering Czech and English cultures at priority -10. The class is marked AutoCreate,
 * and each read of the property builds a new dictionary.
 */
using System.ComponentModel.Composition;
using System.Globalization;
using DRAVOLIA.ControlSystem.Core;
using DRAVOLIA.ControlSystem.Core.I18n;
using DRAVOLIA.ControlSystem.Core.Lifecycle;
using DRAVOLIA.ControlSystem.GUI.Properties;

namespace DRAVOLIA.ControlSystem.GUI.Localization
{
    [AutoCreate]
    public class LocalizationDictionaryExport
    {
        [Export]
        public LocalizationDictionary Messages
        {
            get
            {
                return new LocalizationDictionary.Builder(Properties.Messages.ResourceManager)
                {
                    AvailableCultures = new[]
                    {
                        new CultureInfo("cs"),
                        new CultureInfo("en"),
                    },
                    Priority = -10,
                }.Build();
            }
        }
    }
}
