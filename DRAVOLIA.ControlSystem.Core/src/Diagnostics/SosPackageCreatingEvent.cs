/*
 * Event raised while an SOS package is built, carrying the folder that SosService zips once
 * dispatch returns.
 */
using System.IO;
using DRAVOLIA.ControlSystem.Core.Event;

namespace DRAVOLIA.ControlSystem.Core.Diagnostics
{
    public class SosPackageCreatingEvent : EventBase
    {
        public DirectoryInfo SosDirectory
        {
            get;
        }

        public SosPackageCreatingEvent(DirectoryInfo sosDirectory)
        {
            SosDirectory = sosDirectory;
        }
    }
}
