// Stand-in for the TG Motion controller's communication library (TG.Communication). The
// controller is a device that can't be had here: this plain replacement keeps its shared
// memory in this process, one byte array per memory type (numbers little-endian, as on the
// x86-64 and arm64 machines it runs on), so what a write puts in a read gives back. Opening
// always succeeds and reports the versions the control system is built for.
using System;
using System.Collections.Generic;
using System.Text;
using TG.Communication.Enums;

namespace TG.Communication.Enums
{
    public enum Result
    {
        Succeeded,
        Failed
    }

    public enum DeviceType
    {
        ZEUS
    }

    public enum ConnectedMemoryType
    {
        Local
    }

    public enum MemoryType
    {
        ZM0,
        LIBRARY
    }
}

namespace TG.Communication
{
    public static class Connection
    {
        public const int DLL_VERSION = 1;
        public const int COMMUNICATION_VERSION = 4030;
        public const int MEMORY_VERSION = 902;

        public static Result Create_Interface(string libraryPath)
        {
            return Result.Succeeded;
        }

        public static Result Set_App_Compatibility_VN(int communicationVersion, int memoryVersion, int reserved, string applicationName)
        {
            return Result.Succeeded;
        }

        public static Result Open_Connection(bool wait, int timeout)
        {
            return Result.Succeeded;
        }

        public static Result Get_Connections_Info(ref DeviceType deviceType, ref ConnectedMemoryType memoryType)
        {
            deviceType = DeviceType.ZEUS;
            memoryType = ConnectedMemoryType.Local;
            return Result.Succeeded;
        }

        public static Result Get_DLL_Info(DeviceType deviceType, out int dllVersion, out int communicationVersion, out int memoryVersion)
        {
            dllVersion = DLL_VERSION;
            communicationVersion = COMMUNICATION_VERSION;
            memoryVersion = MEMORY_VERSION;
            return Result.Succeeded;
        }

        /// <summary>
        /// The controller's information window: there is no controller to show.
        /// </summary>
        public static Result Show_Connections_Info_Win(IntPtr owner, bool modal)
        {
            return Result.Succeeded;
        }
    }

    public static class ReadWrite
    {
        public const int MEMORY_SIZE = 1 << 16;

        private static readonly Dictionary<MemoryType, byte[]> memories = new Dictionary<MemoryType, byte[]>();

        private static byte[] Memory(MemoryType memoryType)
        {
            lock (memories)
            {
                if (!memories.TryGetValue(memoryType, out var memory))
                    memories.Add(memoryType, memory = new byte[MEMORY_SIZE]);
                return memory;
            }
        }

        private static Result Read(MemoryType memoryType, int offset, int size, out byte[] bytes)
        {
            bytes = new byte[size];
            var memory = Memory(memoryType);
            lock (memory)
                Buffer.BlockCopy(memory, offset, bytes, 0, size);
            return Result.Succeeded;
        }

        private static Result Write(MemoryType memoryType, int offset, byte[] bytes)
        {
            var memory = Memory(memoryType);
            lock (memory)
                Buffer.BlockCopy(bytes, 0, memory, offset, bytes.Length);
            return Result.Succeeded;
        }

        public static Result Read_I32(MemoryType memoryType, int offset, out int value)
        {
            var result = Read(memoryType, offset, sizeof(int), out var bytes);
            value = BitConverter.ToInt32(bytes, 0);
            return result;
        }

        public static Result Read_I64(MemoryType memoryType, int offset, out long value)
        {
            var result = Read(memoryType, offset, sizeof(long), out var bytes);
            value = BitConverter.ToInt64(bytes, 0);
            return result;
        }

        public static Result Read_Double(MemoryType memoryType, int offset, out double value)
        {
            var result = Read(memoryType, offset, sizeof(double), out var bytes);
            value = BitConverter.ToDouble(bytes, 0);
            return result;
        }

        public static Result Write_I32(MemoryType memoryType, int offset, int value)
        {
            return Write(memoryType, offset, BitConverter.GetBytes(value));
        }

        public static Result Write_I64(MemoryType memoryType, int offset, long value)
        {
            return Write(memoryType, offset, BitConverter.GetBytes(value));
        }

        public static Result Write_Double(MemoryType memoryType, int offset, double value)
        {
            return Write(memoryType, offset, BitConverter.GetBytes(value));
        }

        /// <summary>
        /// Writes the text as UTF-16 little-endian, ended by a zero character.
        /// </summary>
        public static Result Write_WString(MemoryType memoryType, int offset, string value)
        {
            return Write(memoryType, offset, Encoding.Unicode.GetBytes(value + "\0"));
        }
    }
}
