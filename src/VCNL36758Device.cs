using Xplorer.Demo.Core.Products.Abstractions;
using VCNL36758.Proximity;

namespace VCNL36758
{
    /// <summary>
    /// The host's handle on the sensor: initialization runs the start-up register set, and
    /// triggers and reads go through the driver.
    /// </summary>
    public class VCNL36758Device : ISensorDevice
    {
        private readonly ProxSensor _prox;
        private readonly Initialization _initialization;

        public VCNL36758Device(ProxSensor proxSensor, Initialization initialization)
        {
            _prox = proxSensor ?? throw new ArgumentNullException(nameof(proxSensor));
            _initialization = initialization ?? throw new ArgumentNullException(nameof(initialization));
        }

        public Task InitializeAsync() => _initialization.InitializeAsync();

        public void Trigger() => _prox.SET_PS_TRIG();

        public ushort ReadProximity() => _prox.GET_PS_DATA();

        public ushort ReadInterruptFlags() => _prox.GET_INT_FLAG();
    }
}
