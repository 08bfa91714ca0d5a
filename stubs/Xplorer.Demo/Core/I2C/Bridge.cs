// Stands in for the host framework (Xplorer.Demo), which is not available here.
namespace Xplorer.Demo.Core.Usb.Abstractions
{
    /// <summary>
    /// The host's USB-to-I2C bridge.
    /// </summary>
    public interface IUsbLibrary
    {
        void I2CWrite(byte slaveAddress, byte[] data);

        /// <summary>
        /// Sends the command byte and returns length bytes.
        /// </summary>
        byte[] I2CRead(byte slaveAddress, byte command, int length);
    }
}

namespace Xplorer.Demo.Core.I2C.Device
{
    using System.IO;
    using Xplorer.Demo.Core.Usb.Abstractions;

    /// <summary>
    /// Plain stand-in for the bridge with one sensor on it: one 16-bit word per command code, with
    /// no sensor physics. The outside world puts what the sensor measures into a register through
    /// SetRegister and reads back what was written through GetRegister.
    /// </summary>
    public class SimulatedI2CBridge : IUsbLibrary
    {
        private readonly byte _slaveAddress;
        private readonly Dictionary<byte, ushort> _registers = new();
        private readonly object _bus = new();

        public SimulatedI2CBridge(byte slaveAddress)
        {
            _slaveAddress = slaveAddress;
        }

        /// <summary>
        /// Takes (command, lsb, msb) and stores the word under the command code.
        /// </summary>
        public void I2CWrite(byte slaveAddress, byte[] data)
        {
            lock (_bus)
            {
                Acknowledge(slaveAddress);
                _registers[data[0]] = (ushort)(data[1] | data[2] << 8);
            }
        }

        /// <summary>
        /// Returns the word's bytes lsb first.
        /// </summary>
        public byte[] I2CRead(byte slaveAddress, byte command, int length)
        {
            lock (_bus)
            {
                Acknowledge(slaveAddress);
                var word = _registers.GetValueOrDefault(command);
                return Enumerable.Range(0, length).Select(i => (byte)(word >> (8 * i))).ToArray();
            }
        }

        public void SetRegister(byte command, ushort value)
        {
            lock (_bus)
            {
                _registers[command] = value;
            }
        }

        public ushort GetRegister(byte command)
        {
            lock (_bus)
            {
                return _registers.GetValueOrDefault(command);
            }
        }

        private void Acknowledge(byte slaveAddress)
        {
            if (slaveAddress != _slaveAddress)
                throw new IOException($"No acknowledge from slave address 0x{slaveAddress:X2}");
        }
    }
}
