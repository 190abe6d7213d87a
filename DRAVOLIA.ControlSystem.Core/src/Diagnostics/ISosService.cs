/*
 * Builds an SOS package and returns the resulting file as a FileInfo.
 */
using System.IO;

namespace DRAVOLIA.ControlSystem.Core.Diagnostics
{
    public interface ISosService
    {
        FileInfo CreateSosPackage();
    }
}
