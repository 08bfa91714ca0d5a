// Stands in for the host framework (Xplorer.Demo), which is not available here.
using CommunityToolkit.Mvvm.Messaging.Messages;

namespace Xplorer.Demo.Core.Messages
{
    /// <summary>
    /// True while readings run.
    /// </summary>
    public class ReadingStatusChanged(bool value) : ValueChangedMessage<bool>(value);

    /// <summary>
    /// The reading interval in milliseconds.
    /// </summary>
    public class ReadingIntervalChanged(double value) : ValueChangedMessage<double>(value);

    public class ProxModeSelectChanged((bool IsAutoMode, bool IsAFSingle, bool IsAFCont) value)
        : ValueChangedMessage<(bool IsAutoMode, bool IsAFSingle, bool IsAFCont)>(value)
    {
        public bool IsAutoMode => Value.IsAutoMode;
        public bool IsAFSingle => Value.IsAFSingle;
        public bool IsAFCont => Value.IsAFCont;
    }

    public class SlaveAddressSelectChanged(bool is0x60Selected)
    {
        public bool Is0x60Selected { get; } = is0x60Selected;
    }

    public class DeviceConnectionChanged(bool isConnected)
    {
        public bool IsConnected { get; } = isConnected;
    }
}

namespace Xplorer.Demo.Core.Contracts
{
    /// <summary>
    /// The proximity thresholds, for the chart's levels.
    /// </summary>
    public class ThresholdChangedMessage(ushort low, ushort high)
    {
        public ushort Low { get; } = low;
        public ushort High { get; } = high;
    }
}

namespace Xplorer.Demo.Core.Navigation
{
    /// <summary>
    /// Shows the view of TViewModel as the current sub view; implemented by the host program.
    /// </summary>
    public interface INavigationService
    {
        void NavigateSubTo<TViewModel>() where TViewModel : class;
    }
}
