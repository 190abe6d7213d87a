/*
 * Contract for looking up localized values by key and subscribing to changes.
 */
using System;

namespace DRAVOLIA.ControlSystem.GUI.Localization
{
    public interface ILocalizationProvider
    {
        object GetLocalizedObject(string key);
        void AddChangedHandler(EventHandler<EventArgs> handler);
    }
}
