/*
 * Holds the paths of the PLC folder and program file under the application directory, and builds
 * the proxied shared memory layout placed in ZM0 from offset 0.
 */
using System.IO;
using TG.Communication;
using TG.Communication.Enums;

namespace DRAVOLIA.ControlSystem.Core.SharedMemory
{
	class Plc
	{
		/// <summary>
		/// Ends with a directory separator so the program file name can be appended directly.
		/// </summary>
		public static readonly string PlcLibLocation = $"{ImportantDirectories.ApplicationDirectory}{ImportantDirectories.PLC_DIR}{Path.DirectorySeparatorChar}";

        public static readonly string PlcLocation =  $"{PlcLibLocation}DRAVOLIA.ControlSystem.PLC.tgm";
        
        public static SharedMemoryDefinition BuildPlcMemoryDefinition()
        {
            // The cast works because the proxy reports SharedMemoryDefinition as its type; every
            // field access on the result goes through SharedMemoryProxy.
            return (SharedMemoryDefinition)new SharedMemoryProxy(new SharedMemoryDefinition(), MemoryType.ZM0).GetTransparentProxy(); 
        }
    }
}
