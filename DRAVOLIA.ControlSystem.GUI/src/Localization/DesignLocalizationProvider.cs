/*
 * Design-time ILocalizationProvider: any key comes back wrapped in brackets, so "Title" shows as
 * "[Title]", and change handlers are ignored.
 */
using System;

namespace DRAVOLIA.ControlSystem.GUI.Localization
{
    public class DesignLocalizationProvider : ILocalizationProvider
    {
        public object GetLocalizedObject(string key)
        {
            return String.Format("[{0}]", key);
        }

        public void AddChangedHandler(EventHandler<EventArgs> handler)
        {
    
        }
    }
}
