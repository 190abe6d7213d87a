/*
 * Wraps the TG.Communication calls used to reach the PLC shared memory. ConnectToSharedMemory
 * creates the interface from the PLC library folder, declares the versions this app targets, opens
 * the connection and reads device and memory type, then checks that the library reports the same
 * communication and memory versions. A non-success result or a mismatch is logged as fatal,
 * displayed and thrown as ConnectionException, which ends the sequence there. LoadPlc afterwards
 * hands the PLC program path to the library through LIBRARY memory.
 */
using System;
using System.Collections.Generic;
using DRAVOLIA.ControlSystem.Core.Logging;
using DRAVOLIA.ControlSystem.Core.Properties;
using TG.Communication;
using TG.Communication.Enums;

namespace DRAVOLIA.ControlSystem.Core.SharedMemory
{
    class SharedMemoryCommunication
    {
		/// <summary>
		/// These must equal what Get_DLL_Info reports, or connecting throws.
		/// </summary>
		public const int TARGET_COMM_VERSION = 4030;
		public const int TARGET_MEM_VERSION = 902;
		public const int TARGET_PLC_VERSION_MAJ = 1;
		public const int TARGET_PLC_VERSION_MIN = 0;

		public static void GetWrapperTargetVersions(out int commVersion, out int memVersion)
		{
			commVersion = TARGET_COMM_VERSION;
			memVersion = TARGET_MEM_VERSION;
		}

        internal void ConnectToSharedMemory(out DeviceType deviceType, out ConnectedMemoryType mem)
        {
            Connect(out deviceType, out mem);
            CheckCommVersionsCompatibility();
        }

        private void Connect(out DeviceType deviceType, out ConnectedMemoryType mem)
        {
            LoggingUtils.Log(new LogEntry(
						Severity: Severity.Info,
						Source: LogSource.Application(),
						Description: Messages.SharedMemoryConnecting
					));

            // The interface is created from the PLC folder path with its trailing separator.
            var createResult = TG.Communication.Connection.Create_Interface(Plc.PlcLibLocation);
            if (createResult != Result.Succeeded)
                ThrowConnectionError(Messages.SharedMemoryConnectionError, new Dictionary<string, object>
                {
                    {"Method", "Create_Interface" },
                    {"Result", createResult },
                });

            // Declares the target versions before the connection is opened.
            TG.Communication.Connection.Set_App_Compatibility_VN(TARGET_COMM_VERSION, TARGET_MEM_VERSION, 0, Resources.AppName);
            var openResult = TG.Communication.Connection.Open_Connection(true, 1000);
            if (openResult != Result.Succeeded)
                ThrowConnectionError(Messages.SharedMemoryConnectionError, new Dictionary<string, object>
                {
                    {"Method", "Open_Connection" },
                    {"Result", openResult },
                });

            // Passing an out parameter by ref requires it to be assigned first, hence the
            // defaults.
            deviceType = default(DeviceType);
            mem = default(ConnectedMemoryType);
            var infoResult = TG.Communication.Connection.Get_Connections_Info(ref deviceType, ref mem);
            if (infoResult != Result.Succeeded)
                ThrowConnectionError(Messages.SharedMemoryConnectionError, new Dictionary<string, object>
                {
                    {"Method", "Get_Connections_Info" },
                    {"Result", infoResult },
                });
        }
        
        /// <summary>
        /// Always throws after logging, so no caller step after a failed check runs; the detail
        /// dictionary travels only in the log entry, not in the exception.
        /// </summary>
        private void ThrowConnectionError(string msg, object detail = null)
		{
			LoggingUtils.LogAndDisplay(new LogEntry(
					Severity: Severity.Fatal,
					Source: LogSource.Application(Connection.CONNECTION_MODULE),
					Description: msg,
					Detail: detail
				));
			throw new ConnectionException(msg);
		}

        private void CheckCommVersionsCompatibility()
        {
            int dll, comm, mem;
            // Versions are read for DeviceType.ZEUS, whatever device type Connect reported.
            TG.Communication.Connection.Get_DLL_Info(DeviceType.ZEUS, out dll, out comm, out mem);
            if(TARGET_COMM_VERSION != comm)
                ThrowConnectionError(string.Format(Messages.SharedMemoryCommunicationVersionMismatch, TARGET_COMM_VERSION, comm));
            if (TARGET_MEM_VERSION != mem)
                ThrowConnectionError(string.Format(Messages.SharedMemoryVersionMismatch, TARGET_MEM_VERSION, mem));

            LoggingUtils.Log(new LogEntry(
                Severity: Severity.Info,
                Source: LogSource.Application(),
                Description: string.Format(Messages.SharedMemoryConnection, comm, mem)
            ));
        }

        /// <summary>
        /// Writes the PLC path into LIBRARY memory, then sets the flag at 1320. The path has to be
        /// written before the flag is raised, which it is not when the path can't be written.
        /// </summary>
        internal void LoadPlc(string plcLocation)
        {
            LoggingUtils.Log(new LogEntry(
                Severity: Severity.Info,
                Source: LogSource.Application(),
                Description: string.Format(Messages.PlcLoading, plcLocation)
            ));
            // A failed path write throws here, before the flag write below.
            var writeLocation = ReadWrite.Write_WString(MemoryType.LIBRARY, 296, plcLocation);
            if (writeLocation != Result.Succeeded)
                ThrowConnectionError(Messages.SharedMemoryConnectionError, new Dictionary<string, object>
                {
                    {"Method", "Write_WString" },
                    {"Result", writeLocation },
                });
            var raiseFlag = ReadWrite.Write_I32(MemoryType.LIBRARY, 1320, 1);
        }

        /// <summary>
        /// Opens the library's connections info window with no owner window handle.
        /// </summary>
        public static void ShowInfoWin()
        {
            TG.Communication.Connection.Show_Connections_Info_Win(IntPtr.Zero, true);
        }

        /// <summary>
        /// Runs LoadPlc on a new instance, then writes a fixed text at ZM0 offset 0.
        /// </summary>
        public static void Write()
        {
            SharedMemoryCommunication comm = new SharedMemoryCommunication();
            comm.LoadPlc(Plc.PlcLocation);
            ReadWrite.Write_WString(MemoryType.ZM0, 0, "Testovaci string");
        }

        /// <summary>
        /// Makes the same two LIBRARY writes as LoadPlc directly, without logging or checking
        /// results, then writes the fixed text.
        /// </summary>
        public static void Write2()
        {
            ReadWrite.Write_WString(MemoryType.LIBRARY, 296, Plc.PlcLocation);
            ReadWrite.Write_I32(MemoryType.LIBRARY, 1320, 1);
            ReadWrite.Write_WString(MemoryType.ZM0, 0, "Testovaci string");

        }

        public static void Write3()
        {
            ReadWrite.Write_WString(MemoryType.ZM0, 0, "Testovaci string");
        }
    }
}
