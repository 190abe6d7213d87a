/*
 * Holds pin-related configuration in an XML-serializable form. Suspend keeps a use flag in bit 15
 * of its mode word and exposes the mode and value as hex string attributes. PinConfiguration
 * groups the pins, suspend settings, RS485 level and clock divider.
 */
using System;
using System.Xml.Serialization;

namespace CalreVex.IO.USB.CP2110
{
    public struct Suspend
    {
        internal UInt16 susMode;
        internal UInt16 susValue;

        /// <summary>
        /// The argument order is value first, then mode.
        /// </summary>
        public Suspend(UInt16 value, UInt16 mode)
            : this()
        {
            susMode = mode;
            susValue = value;
        }

        [XmlAttribute("use")]
        public bool Use
        {
            // For example, a mode word of 0x8003 reads as Use true and Mode "3".
            get { return (susMode & 0x8000) != 0; }
            set
            {
                if (value)
                    susMode |= 0x8000;
                else
                    susMode &= 0x7FFF;
            }
        }

        [XmlAttribute("value")]
        public string Value
        {
            get { return susValue.ToString("X"); }
            set
            {
                susValue = UInt16.Parse(value, System.Globalization.NumberStyles.HexNumber);
            }
        }

        [XmlAttribute("mode")]
        public string Mode
        {
            get { return (susMode & 0x7FFF).ToString("X"); }
            set
            {
                // Bit 15 is kept and the parsed value is ORed in, so "5" on 0x8003 gives 0x8005. A
                // parsed value with bit 15 set also turns Use on.
                susMode &= 0x8000;
                susMode |= UInt16.Parse(value, System.Globalization.NumberStyles.HexNumber);
            }
        }
    }

    public class PinConfiguration
    {
        public Pin[] Pins { get; set; }
        public Suspend Suspend { get; set; }
        public RS485Level RS485Level { get; set; }
        public Byte ClockOutDivider { get; set; }
    }
}
