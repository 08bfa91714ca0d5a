/*
 * Turns the proximity settings chosen in the view into register writes on the prox sensor and
 * tracks which of the three PS modes is selected. SettingSelected takes a key either whole or as
 * "MODE:STATE" and maps it to an entry in the action table that ConfigureActions fills. That entry
 * then runs on the thread pool. Every change of a mode flag sends the current triple of flags
 * through the messenger. Reading status messages arrive through Receive, which drives
 * IsPsModeEnable through WaitForStop.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Xplorer.Demo.Core.Products.Base;
using CommunityToolkit.Mvvm.Messaging;
using Xplorer.Demo.Core.Messages;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using System.Windows;
using Xplorer.Demo.Core.I2C.Device;
using Xplorer.Demo.Core.Services;

namespace VCNL36758.Proximity.Basic
{
    public partial class Basic_ViewModel : ViewModelBase, IRecipient<ReadingStatusChanged>
    {
        private readonly ProxSensor _prox;
        private readonly IMessenger _messenger;
        private readonly SensorControlService _proximityDataService;
        
        /// <summary>
        /// Mode flags. Switching a mode ON through SettingSelected leaves only that one true, and
        /// each change of any of them sends a ProxModeSelectChanged.
        /// </summary>
        [ObservableProperty]
        private bool _isAutoModeSelected = true;
        [ObservableProperty]
        private bool _isAFSingleModeSelected;
        [ObservableProperty]
        private bool _isAFContModeSelected;
        [ObservableProperty]
        private bool _isPS_ONSelected = true;
        [ObservableProperty]
        private bool _isPS_CALSelected = true;
        [ObservableProperty]
        private bool _isReadingTimerEnabled = true;
        [ObservableProperty]
        private bool _isPsModeEnable = true;

        /// <summary>
        /// The prox sensor and messenger are required; the data service is stored unchecked and is
        /// used only by ManualInitial.
        /// </summary>
        public Basic_ViewModel(ProxSensor prox, IMessenger messenger, SensorControlService proximityDataService)
        {
            _prox = prox ?? throw new ArgumentNullException(nameof(prox));
            _messenger = messenger ?? throw new ArgumentNullException(nameof(messenger));
            _proximityDataService = proximityDataService;
            ConfigureActions();
            // These flags already hold true, so the generated setters raise no change and no mode
            // message is sent during construction.
            IsAutoModeSelected = true;
            IsPS_ONSelected = true;
            IsPS_CALSelected = true;
            IsActive = true;
        }

        /// <summary>
        /// Keys follow the "&lt;mode&gt;_EN" / "&lt;mode&gt;_DIS" pattern that SettingSelected
        /// builds from "MODE:STATE". Both AF keys write the same PS_MODE_AF value, so single and
        /// continuous differ only in the flags.
        /// </summary>
        protected override void ConfigureActions()
        {
            _actions.Clear();
            if (_prox == null)
                return;
                
            _actions["PS_AUTO_EN"] = () => _prox.SET_PS_MODE(RegisterTable.PS_CONF3.Low.PS_MODE.PS_MODE_AUTO);
            _actions["PS_AF_SINGLE_EN"] = () => _prox.SET_PS_MODE(RegisterTable.PS_CONF3.Low.PS_MODE.PS_MODE_AF);
            _actions["PS_AF_CONT_EN"] = () => _prox.SET_PS_MODE(RegisterTable.PS_CONF3.Low.PS_MODE.PS_MODE_AF);
            _actions["PS_CAL_EN"] = () => _prox.SET_PS_CAL(RegisterTable.PS_CONF1.Low.PS_CAL.PS_CAL_EN);
            _actions["PS_CAL_DIS"] = () => _prox.SET_PS_CAL(RegisterTable.PS_CONF1.Low.PS_CAL.PS_CAL_DIS);
            _actions["PS_ON_EN"] = () => _prox.SET_PS_ON(RegisterTable.PS_CONF1.Low.PS_ON.PS_ON_EN);
            _actions["PS_ON_DIS"] = () => _prox.SET_PS_ON(RegisterTable.PS_CONF1.Low.PS_ON.PS_ON_DIS);
        }

        /// <summary>
        /// Example: "PS_AF_SINGLE:ON" clears the other two flags, sets the single flag, shows the
        /// information box and then writes PS_MODE_AF. "PS_CAL:ON" becomes "PS_CAL_EN". A key with
        /// two colons is kept whole, matches no action and is reported. Being async void, it
        /// catches every exception itself and shows it in a message box.
        /// </summary>
        [RelayCommand]
        public override async void SettingSelected(object parameter)
        {
            try{
                if (parameter?.ToString() is string key)
                {
                    string action = key;
                    if(key.Contains(":"))
                    {
                        var parts = key.Split(':');
                        if(parts.Length == 2)
                        {
                            var mode = parts[0];
                            var state = parts[1];

                            // Unticking the mode that is already chosen sets its flag back to true
                            // and returns without a write, so a mode is left only by choosing
                            // another.
                            if(state == "OFF")
                            {
                                if(mode == "PS_AUTO" || mode == "PS_AF_SINGLE" || mode == "PS_AF_CONT")
                                {
                                    {
                                        if(mode == "PS_AUTO")
                                            IsAutoModeSelected = true;
                                        else if(mode == "PS_AF_SINGLE")
                                            IsAFSingleModeSelected = true;
                                        else if(mode == "PS_AF_CONT")
                                            IsAFContModeSelected = true;
                                        return;
                                    }
                                }
                            }

                            // Any state other than "ON" maps to _DIS, e.g. "PS_ON:OFF" gives
                            // "PS_ON_DIS".
                            action = state == "ON" ? $"{mode}_EN" : $"{mode}_DIS";
                            if( mode=="PS_AUTO" && state == "ON")
                            {
                                IsAutoModeSelected = true;
                                IsAFSingleModeSelected = false;
                                IsAFContModeSelected = false;
                            }
                            else if(mode=="PS_AF_SINGLE" && state == "ON")
                            {
                                IsAutoModeSelected = false;
                                IsAFSingleModeSelected = true;
                                IsAFContModeSelected = false;
                                // The box is modal, so the register write below waits until it is
                                // dismissed.
                                System.Windows.MessageBox.Show("Please initialize sensor manually.","Information",MessageBoxButton.OK,MessageBoxImage.Information);
                            }
                            else if(mode == "PS_AF_CONT" && state == "ON")
                            {
                                IsAutoModeSelected = false;
                                IsAFSingleModeSelected = false;
                                IsAFContModeSelected = true;
                            }
                        }
                    }

                    // An unknown key throws and is shown by the catch below. The write itself is
                    // awaited, so its exceptions reach that catch too.
                    if (_actions.TryGetValue(action, out var actionToPerform))
                        await Task.Run(() => actionToPerform());
                    else
                        throw new ArgumentException($"Unknown setting key: {action}");
                }
                else
                    throw new ArgumentException($"Invalid parameter: {parameter}");
            }catch(Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
            }
            
        }

        /// <summary>
        /// Each handler sends the whole triple, so one switch can send several messages. Auto to
        /// continuous sends (false,false,false) when Auto clears, nothing for the unchanged single
        /// flag, then (false,false,true); the last message is the final state.
        /// </summary>
        partial void OnIsAutoModeSelectedChanged(bool value)
        {
            SendSelectionChangedMessage();
        }

        partial void OnIsAFSingleModeSelectedChanged(bool value)
        {
            SendSelectionChangedMessage();
        }

        partial void OnIsAFContModeSelectedChanged(bool value)
        {
            SendSelectionChangedMessage();
        }

        private void SendSelectionChangedMessage()
        {
            _messenger.Send(new ProxModeSelectChanged((IsAutoModeSelected, IsAFSingleModeSelected, IsAFContModeSelected)));
        }

         /// <summary>
         /// Failures of the service's initialization are shown in a message box instead of reaching
         /// the command.
         /// </summary>
         [RelayCommand]                                   //send manual initial event to control_service
        private async Task ManualInitial()
        {
            try{
                await _proximityDataService.ManualInitial();               
            }catch(Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// The status is stored before WaitForStop reads it. The returned task is not awaited, so
        /// this handler returns at once.
        /// </summary>
        public void Receive(ReadingStatusChanged message)
        {
            IsReadingTimerEnabled = message.Value;
            _ = WaitForStop();
        }

        /// <summary>
        /// Disables mode controls at once when readings start. After a stop they are re-enabled
        /// only after the delay, and only if readings have not started again meanwhile.
        /// </summary>
        private async Task WaitForStop()
        {
            if (IsReadingTimerEnabled)
            {
                IsPsModeEnable = false;
            }
            else
            {
                // Several stops within 1400 ms each run their own delay, and each ends by applying
                // the flag current at that moment, so the last result follows the latest status.
                await Task.Delay(1400);
                IsPsModeEnable = !IsReadingTimerEnabled;
            }
        }
    }
}
