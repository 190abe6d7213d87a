namespace CalreVex.IO
{
    /// <summary>
    /// IOCTL device control code by type, function #, IO method, and access
    /// </summary>
    public struct DeviceControlCode
    {
        /// <summary>
        /// Create device control code by type, function #, IO method, and access
        /// </summary>
        public DeviceControlCode(DeviceType type, int Function, DeviceMethod method, DeviceAccess access)
        {
            // Layout: type in bits 16 and up, access in bits 14-15, function in bits 2-13, method
            // in bits 0-1. For example, type 0x22, function 1, buffered, any access gives
            // 0x220004. No field is masked, so a function above 0xFFF or access or method above 3
            // spills into the neighbouring field.
            m_code = ((int)type << 16) | ((int)access << 14) | (Function << 2) | (int)method;
        }

        /// <summary>
        /// Create device control code by type, function #, IO method, and access
        /// </summary>
        public DeviceControlCode(int type, int Function, DeviceMethod method, DeviceAccess access)
        {
            // Shifts bind tighter than OR, so this gives the same layout as the DeviceType
            // overload without parentheses.
            m_code = type << 16 | (int)access << 14 | Function << 2 | (int)method;
        }

        /// <summary>
        /// Only the packed value leaves the struct; the separate fields cannot be read back.
        /// </summary>
        internal int Code { get { return m_code; } }
        /// <summary>
        /// Device control code based on 
        /// DeviceType type: The type of device controlled 
        /// int Function : The number of the operation to be carried out
        /// method has one of the following values:
        ///     METHOD_BUFFERED (0)
        ///     METHOD_IN_DIRECT    (1)
        ///     METHOD_OUT_DIRECT   (2)
        ///     METHOD_NEITHER  (3)
        /// For IOCTL access has one of the following values
        ///     FILE_ANY_ACCESS     (0)
        ///     FILE_READ_ACCESS    (1)
        ///     FILE_WRITE_ACCESS   (2)
        ///     FILE_READ_ACCESS | FILE_WRITE_ACCESS    (3)
        /// For less common access has one of the following values
        /// 	FILE_OPEN                       (00000001)
        /// 	FILE_CREATE                     (00000002)
        /// 	FILE_OPEN_IF                    (00000003)
        /// 	FILE_OVERWRITE                  (00000004)
        /// 	FILE_OVERWRITE_IF               (00000005)
        /// 	FILE_SUPERSEDE                  (00000000)   	
        /// 	FILE_BEHAVIOR_OPTIONS   RO      (000F0000)
        /// 	FILE_READ_ONLY_INTENT           (00010000)
        /// 	FILE_BUFFERING_OPTIONS          (00020000)
        /// 	FILE_SYNCHRONOUS_IO_ALERT       (00100000)
        /// 	FILE_SYNCHRONOUS_IO_NONALERT    (00200000)
        /// 	FILE_OPEN_REPARSE_POINT         (00200000)
        /// 	FILE_WRITE_THROUGH              (00000002)
        /// 	FILE_SEQUENTIAL_ONLY            (00000004)
        /// 	FILE_DIRECTORY_FILE             (00000001)
        /// 	FILE_NON_DIRECTORY_FILE         (00000040)
        /// 	FILE_DELETE_ON_CLOSE            (00001000)
        /// 	FILE_OPEN_BY_FILE_ID            (00002000)
        /// 	FILE_OPEN_FOR_BACKUP_INTENT     (00004000)
        /// 	FILE_NO_COMPRESSION             (00008000)
        /// </summary>
        private int m_code;
    }
}
