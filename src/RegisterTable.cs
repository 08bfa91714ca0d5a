/*
 * Describes the proximity sensor's register map as nested static classes and enums. Each register
 * class exposes an Address drawn from Command_Code. Configuration registers split into High and
 * Low byte classes, and each enum holds the bit patterns for one field. Within every byte class
 * the fields' bit patterns do not overlap, so values from different fields can be combined with
 * bitwise OR into one byte. The setters called in Initialization take these enum values by name.
 */
using Xplorer.Demo.Core.Services.Configuration;

namespace VCNL36758
{
    public class RegisterTable
    {
        public static class PS_CONF1
        {
            public static Command_Code Address => Command_Code.PS_CONF1;

            public static class High
            {
                public enum DEFAULT
                {
                    /// <summary>
                    /// Default start value for test VCNL36758
                    /// </summary>
                    DEFAULT = 0x02
                }
            }

            public static class Low
            {
                public enum PS_CAL
                {
                    /// <summary>
                    /// PS_CAL occupies bit 7 of the low byte, apart from PS_ON, which uses the two
                    /// lowest bits: 0x03 sets both bits and 0x01 sets only bit 0.
                    /// </summary>
                    PS_CAL_EN = 0x80,
                    PS_CAL_DIS = 0x00
                }

                public enum PS_ON
                {
                    PS_ON_EN = 0x03,
                    PS_ON_DIS = 0x01
                }
            }
        }

        public static class PS_CONF2
        {
            public static Command_Code Address => Command_Code.PS_CONF2;

            public static class High
            {
                public enum PS_SSINT
                {
                    PS_SSINT_DIS = 0x00,
                    PS_SSINT_EN = 0x01
                }

                /// <summary>
                /// PS_IT uses bits 6 and 7 of the high byte: 1T, 2T, 4T and 8T step through 0x00,
                /// 0x40, 0x80 and 0xC0.
                /// </summary>
                public enum PS_IT
                {
                    PS_IT_8T = 0xC0,
                    PS_IT_4T = 0x80,
                    PS_IT_2T = 0x40,
                    PS_IT_1T = 0x00
                }

                public enum PS_MPS
                {
                    PS_MPS_1P = 0x00,
                    PS_MPS_2P = 0x10,
                    PS_MPS_4P = 0x20,
                    PS_MPS_8P = 0x30
                }

                public enum PS_HG
                {
                    PS_HG_x1 = 0x08,
                    PS_HG_x2 = 0x0C
                }
            }

            public static class Low
            {
                /// <summary>
                /// PS_CONF2 low byte layout: PS_SD is bit 0, PS_SMART_PERS bit 1, PS_INT bits 2 and
                /// 3, PS_PERS bits 4 and 5, and PS_PERIOD bits 6 and 7.
                /// </summary>
                public enum PS_SD
                {
                    PS_SD_EN = 0x01,
                    PS_SD_DIS = 0x00
                }

                public enum PS_INT
                {
                    PS_INT_DIS = 0x00,
                    PS_INT_LOGIC_MODE = 0x04,
                    PS_INT_FIRST_HIGH = 0x08,
                    PS_INT_DISABLE = 0x0C
                }

                public enum PS_PERS
                {
                    PS_PERS_1times = 0X00,
                    PS_PERS_2times = 0x10,
                    PS_PERS_3times = 0x20,
                    PS_PERS_4times = 0x30
                }

                public enum PS_SMART_PERS
                {
                    PS_SMART_PERS_EN = 0x02,
                    PS_SMART_PERS_DIS = 0x00
                }

                /// <summary>
                /// The period doubles with each step of bits 6 and 7, from 10 ms at 0x00 up to 80
                /// ms at 0xC0.
                /// </summary>
                public enum PS_PERIOD
                {
                    PS_PERIOD_10ms = 0x00,
                    PS_PERIOD_20ms = 0x40,
                    PS_PERIOD_40ms = 0x80,
                    PS_PERIOD_80ms = 0xC0
                }
            }
        }

        public static class PS_CONF3
        {
            public static Command_Code Address => Command_Code.PS_CONF3;

            public static class High
            {
                /// <summary>
                /// PS_CURRENT fills bits 0 to 2 of the PS_CONF3 high byte with values 0 to 7.
                /// PS_SC_LEVEL uses bits 5 and 6 and PS_SC_EN uses bit 7, so all three fit in one
                /// byte together.
                /// </summary>
                public enum PS_CURRENT
                {
                    PS_CURRENT_70mA = 0,
                    PS_CURRENT_95mA = 0x01,
                    PS_CURRENT_110mA = 0x02,
                    PS_CURRENT_130mA = 0x03,
                    PS_CURRENT_170mA = 0x04,
                    PS_CURRENT_200mA = 0x05,
                    PS_CURRENT_220mA = 0x06,
                    PS_CURRENT_240mA = 0x07,
                }

                public enum PS_SC_EN
                {
                    PS_SC_EN_DIS = 0x00,
                    PS_SC_EN_EN = 0x80
                }

                public enum PS_SC_LEVEL
                {
                    PS_SC_LEVEL1 = 0x00,
                    PS_SC_LEVEL2 = 0x20,
                    PS_SC_LEVEL3 = 0x40,
                    PS_SC_LEVEL4 = 0x60
                }
            }

            public static class Low
            {
                /// <summary>
                /// PS_CONF3 low byte layout: PS_MODE is bit 6, PS_TRIG bit 5, PS_OFFSET bit 3 and
                /// PS_SP_INT bit 2.
                /// </summary>
                public enum PS_MODE
                {
                    PS_MODE_AUTO = 0x00,
                    PS_MODE_AF = 0x40
                }

                public enum PS_TRIG
                {
                    PS_TRIG_DIS = 0x00,
                    PS_TRIG_EN = 0x20
                }

                public enum PS_OFFSET
                {
                    PS_OFFSET_DIS = 0x00,
                    PS_OFFSET_EN = 0x08
                }

                public enum PS_SP_INT
                {
                    PS_SP_INT_DIS = 0x00,
                    PS_SP_INT_EN = 0x04
                }
            }
        }

        /// <summary>
        /// Threshold and cancellation registers carry no field enums, and Initialization passes
        /// them plain ushort numbers.
        /// </summary>
        public static class PS_THDL
        {
            public static Command_Code Address => Command_Code.PS_THDL;
        }

        public static class PS_THDH
        {
            public static Command_Code Address => Command_Code.PS_THDH;
        }

        public static class PS_CANC
        {
            public static Command_Code Address => Command_Code.PS_CANC;
        }

        public static class PS_DATA
        {
            public static Command_Code Address => Command_Code.PS_DATA;
        }

        public static class INT_FLAG
        {
            public static Command_Code Address => Command_Code.INT_FLAG;
        }

        public static class ID
        {
            public static Command_Code Address => Command_Code.ID;
        }

        /// <summary>
        /// Command codes for each register: configuration, threshold and cancellation registers sit
        /// at 0x00 and 0x03 to 0x07, while data, interrupt flag and ID sit at 0xF4 to 0xF6. The
        /// Address properties above forward to these members, so changing a code here moves the
        /// register class that uses it.
        /// </summary>
        public enum Command_Code
        {
            PS_CONF1 = 0x00,
            PS_CONF2 = 0x03,
            PS_CONF3 = 0x04,
            PS_THDL = 0x05,
            PS_THDH = 0x06,
            PS_CANC = 0x07,
            PS_DATA = 0xF4,
            INT_FLAG = 0XF5,
            ID = 0xF6
        }
    }

}
