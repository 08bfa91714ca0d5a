/*
 * Drives the proximity dashboard: starting, triggering and stopping reads through
 * SensorControlService, showing proximity values and interrupt flags, and clearing the chart.
 * Values arrive on two service streams whose handlers run on the UI thread. Mode, slave-address
 * and connection messages set private flags that ReadSensor and UpdateDashBoardValue check. A
 * continuous read begins in ReadSensor, which sets IsReadingData and starts the service, and ends
 * in StopReadingSensor, which clears the flag, stops the service and restores the button; each
 * change of IsReadingData is broadcast as ReadingStatusChanged.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using Xplorer.Demo.Core.Messages;
using Xplorer.Demo.Core.Services;
using Xplorer.Demo.UI.Charting;

namespace VCNL36758.Shell.DashBoard
{
    public partial class DashBoard_ViewModel : ObservableRecipient,
        IRecipient<SlaveAddressSelectChanged>,
        IRecipient<ProxModeSelectChanged>,
        IRecipient<DeviceConnectionChanged> 
    {
        private readonly SensorControlService _proximityDataService;
        private readonly ChartViewModel _chartViewModel;       
        private readonly IMessenger _messenger;

        bool _isAFSingle = false;
        bool _isAFCont = false;
        /// <summary>
        /// Starts false, so ReadSensor refuses to read until a DeviceConnectionChanged message
        /// reports a connection.
        /// </summary>
        bool _isBridgeConnection = false;
        /// <summary>
        /// Starts true, so proximity values are shown before any SlaveAddressSelectChanged message
        /// arrives.
        /// </summary>
        bool _is0x60Selected = true;
        bool _isAuto = true;

        [ObservableProperty]
        private bool _isReadingData;

        [ObservableProperty]
        private string _buttonStatus = "Start";

        [ObservableProperty]
        private SolidColorBrush _buttonColor = new (
            (Color)ColorConverter.ConvertFromString("#FF4CAF50"));

        [ObservableProperty]
        private ushort _sensorPsRead;

        /// <summary>
        /// The indicators start with the same grey that UpdateInterruptStatus uses for a cleared
        /// bit.
        /// </summary>
        [ObservableProperty]
        private SolidColorBrush _closeColor = new(
            (Color)ColorConverter.ConvertFromString("#FFAFAFAF"));

        [ObservableProperty]
        private SolidColorBrush _awayColor = new(
            (Color)ColorConverter.ConvertFromString("#FFAFAFAF"));

        [ObservableProperty]
        private SolidColorBrush _sunColor = new(
            (Color)ColorConverter.ConvertFromString("#FFAFAFAF"));

        [ObservableProperty]
        private SolidColorBrush _pSDetectColor = new(
            (Color)ColorConverter.ConvertFromString("#FFAFAFAF"));

        [ObservableProperty]
        private SolidColorBrush _psTextColor = new(Colors.Yellow);

        [ObservableProperty]
        private bool _isButtonEnable= true;

        [ObservableProperty]
        private bool _isClearEnable = true;

        public DashBoard_ViewModel(
            SensorControlService proximityDataService,
            ChartViewModel chartViewModel,
            IMessenger messenger)
        {
            _proximityDataService = proximityDataService;
            _chartViewModel = chartViewModel;
            _messenger = messenger ?? throw new ArgumentNullException(nameof(messenger));


            _proximityDataService.Sensor0x60PsStream.Subscribe(data =>
            {
                // Invoke runs the update synchronously on the UI thread, since the bound
                // properties are changed inside it.
                Application.Current.Dispatcher.Invoke(() =>
                    UpdateDashBoardValue(data));
            });

            _proximityDataService.SensorInterruptStream.Subscribe(data =>
            {
                Application.Current.Dispatcher.Invoke(() =>
                    UpdateInterruptStatus(data));
            });

            // IsActive makes ObservableRecipient register the IRecipient handlers on its own
            // Messenger property, which the parameterless base constructor sets to
            // WeakReferenceMessenger.Default; sends here use the injected _messenger.
            IsActive = true; // Activate the view model to listen for messages
        }

        partial void OnIsReadingDataChanged(bool value)
        {
            _messenger.Send(new ReadingStatusChanged(value));
        }

        public void Receive(SlaveAddressSelectChanged message)
        {
            _is0x60Selected = message.Is0x60Selected;
        }

        public void Receive(ProxModeSelectChanged message)
        {
            _isAuto = message.IsAutoMode;
            _isAFCont = message.IsAFCont;

            // An assignment inside the condition: it stores IsAFSingle and then tests it, so the
            // button reads Trig in single mode and Start otherwise.
            if (_isAFSingle = message.IsAFSingle)
            {
                ButtonStatus = "Trig";
            }
            else
            {
                ButtonStatus = "Start";
            }
        }

        /// <summary>
        /// Losing the connection while reading also stops reading and restores the Start button; a
        /// failed stop is shown.
        /// </summary>
        public async void Receive(DeviceConnectionChanged message)
        {
            if (!message.IsConnected)
            {
                _isBridgeConnection = false;
                if (IsReadingData)
                {
                    try
                    {
                        // The handler is async void, so without this try an exception from the
                        // stop would be raised on the synchronization context rather than reaching
                        // a caller.
                        await StopReadingSensor();
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show($"Error: {ex.Message}", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                }
            }
            else if (message.IsConnected)
            {
                _isBridgeConnection = true;
            }
        }


        #region Read Commands

        [RelayCommand]
        private async Task ReadSensor()
        {
            try
            {
                if (!_isBridgeConnection)
                {
                    MessageBox.Show(
                        "Device is not connected. Please connect the device first.",
                        "Connection Error",
                        MessageBoxButton.OK,
                        MessageBoxImage.Warning);
                    return;
                }

                if (!IsReadingData)
                {

                    // The single-shot path never sets IsReadingData, so the label stays Trig and
                    // each click triggers one more read. The 50 ms delay keeps the toolkit's async
                    // command running, which blocks another click until it ends.
                    if (_isAFSingle)
                    {
                        await _proximityDataService.TriggerReadProximityAsync();
                        await Task.Delay(50); // Wait for a short period to ensure the data is updated
                    }
                    else
                    {
                        // The flag is set before the await, so ReadingStatusChanged(true) goes out
                        // before the service starts. If StartReadProximityAsync throws, the label
                        // and color below are never changed.
                        IsReadingData = true;
                        await _proximityDataService.StartReadProximityAsync();
                        ButtonStatus = "Stop";
                        ButtonColor = new SolidColorBrush(
                            (Color)ColorConverter.ConvertFromString("#FFF43636"));

                    }
                }
                else
                {
                    // If the stop throws, the catch below also runs. IsReadingData is already
                    // false by then while the label can still read Stop, so the next click takes
                    // the start branch.
                    await StopReadingSensor();
                }
            }
            catch (Exception ex)
            {
                // A failed start leaves reading off, so the next click starts again.
                IsReadingData = false;
                MessageBox.Show(
                    $"Error: {ex.Message}",
                    "Error",
                    MessageBoxButton.OK,
                    MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// The button and clear controls are disabled for the whole stop sequence so they cannot be
        /// clicked again mid-stop. They are re-enabled after the delay, or when the stop fails.
        /// </summary>
        private async Task StopReadingSensor()
        {
            IsButtonEnable = false;
            IsClearEnable = false;
            // Cleared before StopAsync, so ReadingStatusChanged(false) is sent before the stop and
            // the flag stays false even if the stop throws.
            IsReadingData = false;
            try
            {
                await _proximityDataService.StopAsync();  
                await Task.Delay(300); // Wait for a short period to ensure the sensor has stopped

                // Invoke makes sure the label and color change on the UI thread, whatever context
                // the awaits resumed on.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    ButtonStatus = "Start";
                    ButtonColor = new SolidColorBrush(
                        (Color)ColorConverter.ConvertFromString("#FF4CAF50"));
                });
            }
            finally
            {
                IsButtonEnable = true;
                IsClearEnable = true;
            }
        }

        private void UpdateDashBoardValue(ushort SensorPSdata)
        {
            // Values that arrive while 0x60 is not selected are dropped, and SensorPsRead keeps
            // the last value shown.
            if (_is0x60Selected)
            {
                PsTextColor = new SolidColorBrush(Colors.Yellow);
                SensorPsRead = SensorPSdata;
            }
        }

        [RelayCommand]
        private async Task ReadINT()
        {
            // The flags are not returned here. They arrive through SensorInterruptStream and reach
            // UpdateInterruptStatus. A failed read is shown.
            try
            {
                // Task.Run with an async lambda returns a task for the inner read, so the await
                // waits for ReadInterruptAsync to finish and its exception reaches the catch.
                await Task.Run(() => _proximityDataService.ReadInterruptAsync());
            }
            catch (Exception ex)
            {
                MessageBox.Show($"Error: {ex.Message}", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void UpdateInterruptStatus(ushort InterruptData)
        {
            var OnColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFFF5454"));
            var OffColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFAFAFAF"));

            // Each indicator tests one bit: 0x0800 is bit 11, 0x1000 bit 12, 0x200 bit 9 and 0x100
            // bit 8, and other bits are ignored. For 0x0A00, bits 11 and 9 are set, so
            // PSDetectColor and CloseColor turn on while SunColor and AwayColor turn grey.
            PSDetectColor = ((InterruptData & 0x0800) != 0) ? OnColor : OffColor;
            SunColor = ((InterruptData & 0x1000) != 0) ? OnColor : OffColor;
            CloseColor = ((InterruptData & 0x200) != 0) ? OnColor : OffColor;
            AwayColor = ((InterruptData & 0x100) != 0) ? OnColor : OffColor;
        }

        [RelayCommand]
        private void ClearChart()
        {
            // This method itself leaves SensorPsRead and the indicator colors unchanged.
            _chartViewModel.ClearAllChartData();
        }
        #endregion
    }
}
