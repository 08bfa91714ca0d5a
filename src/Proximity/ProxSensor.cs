/*
 * Wraps one device at a given slave address as register operations built on
 * SensorBase<RegisterTable>. Each single-byte setter casts a RegisterTable enum member to a byte
 * and hands it to the base WriteRegister with its own method name, but no address. The 16-bit
 * writes split a ushort through SplitU16 and pass an explicit register address to WriteRegister16.
 * Every getter reads two bytes from a register and joins them with BitConverter.
 */
namespace VCNL36758.Proximity
{
    using System;
    using CommunityToolkit.Mvvm.ComponentModel;
    using VCNL36758;
    using Xplorer.Demo.Core.Products.Base;
    using Xplorer.Demo.Core.Services.Configuration;
    using Xplorer.Demo.Core.Usb.Abstractions;

    public class ProxSensor : SensorBase<RegisterTable>
    {
        public ProxSensor( IUsbLibrary usblibrary,
            IGenericConfigurationService<RegisterTable> configService,
            byte slaveAddress) : base(usblibrary, configService)
        {
            // The base constructor runs before this body, so anything it does happens before
            // SlaveAddress holds the given address.
            SlaveAddress = slaveAddress;
        }

        public void SET_PS_CAL(RegisterTable.PS_CONF1.Low.PS_CAL ps_cal)
        {
            // Like the other single-byte setters, only the enum's byte value reaches the base;
            // this method reads and merges none of the register's other bits.
            WriteRegister((byte)ps_cal, nameof(SET_PS_CAL));
        }

        public void SET_PS_ON(RegisterTable.PS_CONF1.Low.PS_ON ps_on)
        {
            // The PS_ON value is written between two PS_SD writes, PS_SD_EN first and PS_SD_DIS
            // last. After every call, PS_SD has last been written as PS_SD_DIS, whatever it was
            // set to before. Moving the PS_ON write outside this bracket changes the order of the
            // writes.
            SET_PS_SD(RegisterTable.PS_CONF2.Low.PS_SD.PS_SD_EN);
            WriteRegister((byte)ps_on, nameof(SET_PS_ON));
            SET_PS_SD(RegisterTable.PS_CONF2.Low.PS_SD.PS_SD_DIS);
        }
        public void SET_DEFAULT()
        {
            // Takes no argument: the byte written is always PS_CONF1.High.DEFAULT.DEFAULT.
            WriteRegister((byte)RegisterTable.PS_CONF1.High.DEFAULT.DEFAULT, nameof(SET_DEFAULT));
        }
        public void SET_PS_PERIOD(RegisterTable.PS_CONF2.Low.PS_PERIOD ps_period)
        {
            WriteRegister((byte)ps_period, nameof(SET_PS_PERIOD));
        }
        public void SET_PS_PERS(RegisterTable.PS_CONF2.Low.PS_PERS pers)
        {
            WriteRegister((byte)pers, nameof(SET_PS_PERS));
        }
        public void SET_PS_INT(RegisterTable.PS_CONF2.Low.PS_INT interruptMode)
        {
            WriteRegister((byte)interruptMode, nameof(SET_PS_INT));
        }
        public void SET_PS_SMART_PERS(RegisterTable.PS_CONF2.Low.PS_SMART_PERS smartPers)
        {
            WriteRegister((byte)smartPers, nameof(SET_PS_SMART_PERS));
        }
        public void SET_PS_SD(RegisterTable.PS_CONF2.Low.PS_SD sd)
        {
            WriteRegister((byte)sd, nameof(SET_PS_SD));
        }
        public void SET_PS_IT(RegisterTable.PS_CONF2.High.PS_IT integrationTime)
        {
            WriteRegister((byte)integrationTime, nameof(SET_PS_IT));
        }
        public void SET_PS_MPS(RegisterTable.PS_CONF2.High.PS_MPS multiPulse)
        {
            WriteRegister((byte)multiPulse, nameof(SET_PS_MPS));
        }
        public void SET_PS_HG(RegisterTable.PS_CONF2.High.PS_HG highGain)
        {
            WriteRegister((byte)highGain, nameof(SET_PS_HG));
        }
        public void SET_PS_SSINT(RegisterTable.PS_CONF2.High.PS_SSINT sunlightShieldInt)
        {
            WriteRegister((byte)sunlightShieldInt, nameof(SET_PS_SSINT));
        }

        public void SET_PS_MODE(RegisterTable.PS_CONF3.Low.PS_MODE mode)
        {
            WriteRegister((byte)mode, nameof(SET_PS_MODE));
        }

        public void SET_PS_TRIG()
        {
            // Always writes PS_TRIG_EN; nothing in this class writes any other PS_TRIG value.
            WriteRegister((byte)RegisterTable.PS_CONF3.Low.PS_TRIG.PS_TRIG_EN, nameof(SET_PS_TRIG));
        }

        public void SET_PS_OFFSET(RegisterTable.PS_CONF3.Low.PS_OFFSET offset)
        {
            WriteRegister((byte)offset, nameof(SET_PS_OFFSET));
        }

        public void SET_PS_SP_INT(RegisterTable.PS_CONF3.Low.PS_SP_INT spInt)
        {
            WriteRegister((byte)spInt, nameof(SET_PS_SP_INT));
        }
        public void SET_PS_SC_EN(RegisterTable.PS_CONF3.High.PS_SC_EN sunlightCancellation)
        {
            WriteRegister((byte)sunlightCancellation, nameof(SET_PS_SC_EN));
        }

        public void SET_PS_SC_LEVEL(RegisterTable.PS_CONF3.High.PS_SC_LEVEL sunlightLevel)
        {
            WriteRegister((byte)sunlightLevel, nameof(SET_PS_SC_LEVEL));
        }

        public void SET_PS_CURRENT(RegisterTable.PS_CONF3.High.PS_CURRENT current)
        {
            WriteRegister((byte)current, nameof(SET_PS_CURRENT));
        }
        #region Threshold settings
        // Set low threshold value (16-bit)
        public void SET_PS_THDL(ushort lowThreshold)
        {
            // The (lsb, msb) order from SplitU16 is kept in the WriteRegister16 call; swapping the
            // two would swap the halves written.
            var (lsb, msb) = SplitU16(lowThreshold);
            WriteRegister16((byte)RegisterTable.PS_THDL.Address, lsb, msb);
        }

        // Set high threshold value (16-bit)
        public void SET_PS_THDH(ushort highThreshold)
        {

            var (lsb, msb) = SplitU16(highThreshold);
            WriteRegister16((byte)RegisterTable.PS_THDH.Address, lsb, msb);

        }
        #endregion

        // Write the cancellation value to the PS_CANC register (16-bit)
        public void SET_PS_CANC(ushort cancelValue)
        {
            var (lsb, msb) = SplitU16( cancelValue);
            WriteRegister16((byte)RegisterTable.PS_CANC.Address, lsb, msb);
        }

        // Read the proximity data from the PS_DATA register (16-bit value)
        public ushort GET_PS_DATA()
        {
            byte[] data = ReadRegister((byte)RegisterTable.PS_DATA.Address, 2);
            // BitConverter uses the machine's byte order, which is little-endian on the usual .NET
            // platforms, so data[0] becomes the low byte: bytes 0x34, 0x12 give 0x1234. It throws
            // if the array holds fewer than two bytes.
            return BitConverter.ToUInt16(data, 0);
        }

        // Read the interrupt status flags from the INT_FLAG register (16-bit value)
        public ushort GET_INT_FLAG()
        {
            byte[] data = ReadRegister((byte)RegisterTable.INT_FLAG.Address, 2);
            return BitConverter.ToUInt16(data, 0);
        }

        public ushort READ_ID()
        {
            // This getter and the two below do the same two-byte read and join as GET_PS_DATA.
            byte[] data = ReadRegister((byte)RegisterTable.ID.Address, 2);
            return BitConverter.ToUInt16(data, 0);
        }

        public ushort GET_PS_THDL()
        {
            byte[] data = ReadRegister((byte)RegisterTable.PS_THDL.Address, 2);
            return BitConverter.ToUInt16(data, 0);
        }

        public ushort GET_PS_THDH()
        {
            byte[] data = ReadRegister((byte)RegisterTable.PS_THDH.Address, 2);
            return BitConverter.ToUInt16(data, 0);
        }
    }
}
