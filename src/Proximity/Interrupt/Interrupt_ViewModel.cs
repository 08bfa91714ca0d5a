/*
 * Turns interrupt-setting selections from the view into proximity sensor register writes and keeps
 * the related selection flags in step. SettingSelected maps a command parameter to a key in the
 * action table that ConfigureActions builds. Before the table's action runs on the thread pool, it
 * adjusts the flags and sometimes writes the SSINT or INT field directly. The two threshold
 * commands write the low or high threshold through a shared task chain, then send both current
 * levels over the messenger. Errors on either path are shown in a message box rather than
 * propagated.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using System.Windows;
using Xplorer.Demo.Core.Contracts;
using Xplorer.Demo.Core.Messages;
using Xplorer.Demo.Core.Products.Base;

namespace VCNL36758.Proximity.Interrupt
{
    public partial class Interrupt_ViewModel : ViewModelBase
    {
        /// <summary>
        /// Nullable in type, but the constructor rejects null, and the null-forgiving uses below
        /// rely on that check.
        /// </summary>
        private readonly ProxSensor? _prox;
        private readonly IMessenger _messenger;

        /// <summary>
        /// Generated observable properties the view binds to; SettingSelected sets them to show
        /// which interrupt mode is active.
        /// </summary>
        [ObservableProperty]
        private bool _isPSINTSelected;
        [ObservableProperty]
        private bool _isFirsthighINTSelected;
        [ObservableProperty]
        private bool _isSSINTSelected;
        [ObservableProperty]
        private bool _isPers2Selected;
        [ObservableProperty]
        private bool _isPers3Selected;
        [ObservableProperty]
        private bool _isPers4Selected;

        #region SettingSelected(RelayCommand)

        /// <summary>
        /// These four start selected, which gives the view its initial state before any command
        /// runs.
        /// </summary>
        [ObservableProperty]
        private bool _ispssmartintSelected = true;

        [ObservableProperty]
        private bool _ispsspintSelected = true;

        [ObservableProperty]
        private bool _isLogicINTSelected = true;

        [ObservableProperty]
        private bool _isPers1Selected = true;

        /// <summary>
        /// A parameter is either a bare action key such as "PS_PERS_2" or a "COMMAND:VALUE" pair.
        /// The method is async void, so every failure has to be caught here, where it is shown in a
        /// message box.
        /// </summary>
        [RelayCommand]
        public override async void SettingSelected(object parameter)
        {
            try
            {
                // A null parameter falls to the else branch and raises the invalid-parameter
                // error.
                if (parameter?.ToString() is string parameterString)
                {
                    string actionKey = parameterString;

                    // Handle multi-part parameters (e.g., "PS_INT:ON", "PS_SSINT:OFF")
                    if (parameterString.Contains(":"))
                    {
                        var parts = parameterString.Split(':');
                        // A string with more than one colon skips the pair handling and is looked
                        // up whole, so it ends as an unknown key unless the table holds that exact
                        // string.
                        if (parts.Length == 2)
                        {
                            var command = parts[0];
                            var value = parts[1];

                            // Interrupt Setting Action
                            if (value == "OFF")
                            {
                                // For these commands an OFF value at most updates flags, with
                                // FIRST_HIGH and PS_SSINT also disabling SSINT, and then returns,
                                // so no table action runs. OFF for any other command falls through
                                // to a _DIS key.
                                if (command == "PS_INT" || command == "HIGH_LOW" || command == "FIRST_HIGH" || command == "TRIGGER_HIGH" || command == "PS_SSINT")
                                {
                                    if (command == "PS_INT")
                                    {
                                        IsPSINTSelected = true;
                                    }
                                    else if (command == "HIGH_LOW")
                                    {
                                        IsLogicINTSelected = true;
                                    }
                                    else if (command == "FIRST_HIGH")
                                    {
                                        IsFirsthighINTSelected = true;
                                        IsSSINTSelected = false;
                                        // This write runs synchronously on the calling thread,
                                        // unlike the table actions, which run on the thread pool.
                                        _prox!.SET_PS_SSINT(RegisterTable.PS_CONF2.High.PS_SSINT.PS_SSINT_DIS);
                                    }
                                    else if (command == "PS_SSINT")
                                    {
                                        IsFirsthighINTSelected = true;
                                        _prox!.SET_PS_SSINT(RegisterTable.PS_CONF2.High.PS_SSINT.PS_SSINT_DIS);
                                    }
                                    return;
                                }
                            }
                            // Any value other than ON maps to _DIS. For example,
                            // "PS_SMART_PERS:OFF" becomes "PS_SMART_PERS_DIS", and "PS_SP_INT:ON"
                            // becomes "PS_SP_INT_EN".
                            actionKey = value == "ON" ? $"{command}_EN" : $"{command}_DIS";

                            // Each ON branch sets the mode flags before the table action runs, and
                            // all of them except PS_SSINT also disable SSINT directly.
                            if (command == "PS_INT" && value == "ON")
                            {
                                IsPSINTSelected = true; //PS_INT_EN
                                IsLogicINTSelected = false;
                                IsFirsthighINTSelected = false;
                                IsSSINTSelected = false;
                                IsPers1Selected = false;
                                _prox!.SET_PS_SSINT(RegisterTable.PS_CONF2.High.PS_SSINT.PS_SSINT_DIS);
                            }
                            else if (command == "HIGH_LOW" && value == "ON")
                            {
                                IsPSINTSelected = false;
                                IsLogicINTSelected = true; //HIGH_LOW_EN
                                IsFirsthighINTSelected = false;
                                IsSSINTSelected = false;
                                IsPers1Selected = true;
                                _prox!.SET_PS_SSINT(RegisterTable.PS_CONF2.High.PS_SSINT.PS_SSINT_DIS);
                            }
                            else if (command == "FIRST_HIGH" && value == "ON")
                            {
                                IsPSINTSelected = false;
                                IsLogicINTSelected = false;
                                IsFirsthighINTSelected = true; //FIRST_HIGH_EN
                                IsSSINTSelected = false;
                                IsPers1Selected = true;
                                _prox!.SET_PS_SSINT(RegisterTable.PS_CONF2.High.PS_SSINT.PS_SSINT_DIS);
                            }
                            else if (command == "PS_SSINT" && value == "ON")
                            {
                                // Enabling SSINT first writes PS_INT as first-high directly, and
                                // then the lookup below runs the PS_SSINT_EN action, so the INT
                                // field is written before the SSINT field.
                                IsSSINTSelected = true; //PS_SSINT_EN
                                IsPSINTSelected = false;
                                IsLogicINTSelected = false;
                                IsFirsthighINTSelected = true;
                                IsPers1Selected = true;
                                _prox!.SET_PS_INT(RegisterTable.PS_CONF2.Low.PS_INT.PS_INT_FIRST_HIGH); //PS INT FIRST HIGH EN
                            }
                        }
                    }
                    // The action runs on the thread pool and is awaited, so its exceptions reach the
                    // catch below.
                    if (_actions.TryGetValue(actionKey, out var action))
                    {
                        await Task.Run(() => action());
                    }
                    else
                    {
                        // Reached for any key the table lacks, including every key when
                        // ConfigureActions left the table empty.
                        throw new ArgumentException("Unknown setting key: " + actionKey);
                    }
                }
                else
                {
                    throw new ArgumentException($"Invalid parameter: {parameter}");
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        #endregion

        /// <summary>
        /// Rebuilds the key-to-action table that SettingSelected reads. Clearing first makes
        /// repeated calls replace entries rather than leave stale ones. With no sensor the table
        /// stays empty, and SettingSelected reports every key as unknown.
        /// </summary>
        protected override void ConfigureActions()
        {
            _actions.Clear();
            if (_prox is null) return;

            // INTERRUPT OUTPUT Modes Setting
            _actions["PS_INT_EN"] = () => _prox.SET_PS_INT(RegisterTable.PS_CONF2.Low.PS_INT.PS_INT_DIS); //PS_INT_EN
            _actions["HIGH_LOW_EN"] = () => _prox.SET_PS_INT(RegisterTable.PS_CONF2.Low.PS_INT.PS_INT_LOGIC_MODE); //HIGH_LOW_EN
            _actions["FIRST_HIGH_EN"] = () => _prox.SET_PS_INT(RegisterTable.PS_CONF2.Low.PS_INT.PS_INT_FIRST_HIGH); //FIRST_HIGH_EN

            // PERS Setting
            _actions["PS_PERS_1"] = () => _prox.SET_PS_PERS(RegisterTable.PS_CONF2.Low.PS_PERS.PS_PERS_1times); //PS_PERS_1
            // Persistence keys like these arrive from the view without a colon and are looked up
            // exactly as sent.
            _actions["PS_PERS_2"] = () => _prox.SET_PS_PERS(RegisterTable.PS_CONF2.Low.PS_PERS.PS_PERS_2times); //PS_PERS_2
            _actions["PS_PERS_3"] = () => _prox.SET_PS_PERS(RegisterTable.PS_CONF2.Low.PS_PERS.PS_PERS_3times); //PS_PERS_3
            _actions["PS_PERS_4"] = () => _prox.SET_PS_PERS(RegisterTable.PS_CONF2.Low.PS_PERS.PS_PERS_4times); //PS_PERS_4

            // Smart persistence and interrupt Setting
            _actions["PS_SMART_PERS_DIS"] = () => _prox.SET_PS_SMART_PERS(RegisterTable.PS_CONF2.Low.PS_SMART_PERS.PS_SMART_PERS_DIS); //PS_SMART_PERS_DIS
            // PS_SMART_PERS and PS_SP_INT get no ON/OFF flag handling in SettingSelected, so their
            // _EN and _DIS keys come only from the generic suffix rule.
            _actions["PS_SMART_PERS_EN"] = () => _prox.SET_PS_SMART_PERS(RegisterTable.PS_CONF2.Low.PS_SMART_PERS.PS_SMART_PERS_EN); //PS_SMART_PERS_EN
            _actions["PS_SP_INT_DIS"] = () => _prox.SET_PS_SP_INT(RegisterTable.PS_CONF3.Low.PS_SP_INT.PS_SP_INT_DIS); //PS_SP_INT_DIS
            _actions["PS_SP_INT_EN"] = () => _prox.SET_PS_SP_INT(RegisterTable.PS_CONF3.Low.PS_SP_INT.PS_SP_INT_EN); //PS_SP_INT_EN
            _actions["PS_SSINT_DIS"] = () => _prox.SET_PS_SSINT(RegisterTable.PS_CONF2.High.PS_SSINT.PS_SSINT_DIS); //PS_SSINT_DIS
            _actions["PS_SSINT_EN"] = () => _prox.SET_PS_SSINT(RegisterTable.PS_CONF2.High.PS_SSINT.PS_SSINT_EN); //PS_SSINT_EN
        }

        #region PS-THD Cancellation Level

        /// <summary>
        /// Threshold inputs bound to the view. If the user enters only one side, the first message
        /// carries the other side's default of 200 or 1000.
        /// </summary>
        [ObservableProperty]
        private double _tHDLCancellationValue = 200;

        [ObservableProperty]
        private double _tHDHCancellationValue = 1000;

        /// <summary>
        /// Tail of the chain of threshold writes; it starts completed so the first write begins at
        /// once. ContinueWith runs whatever the previous task's outcome, so a failed write does not
        /// block later ones.
        /// </summary>
        private Task _thresholdWrite = Task.CompletedTask;

        /// <summary>
        /// Converts value to Proximity sensor Low threshold and writes by PS-THD command to the PS-THDL register.
        /// </summary>
        [RelayCommand]
        private async Task EnterTHDLCancellation()
        {
            try
            {
                // The casts drop any fraction, so 200.9 becomes 200. Both inputs are read so the
                // message can report the pair, though only the low value is written here.
                ushort lowValue = (ushort)THDLCancellationValue;
                ushort highValue = (ushort)THDHCancellationValue;
                // The register write is queued after the threshold writes before it, so the last
                // value set is the one kept. The graph message goes out once the write completes.
                await (_thresholdWrite = _thresholdWrite.ContinueWith(_ => _prox!.SET_PS_THDL(lowValue), TaskScheduler.Default));
                // Send message to update graph cancellation levels
                _messenger.Send(new ThresholdChangedMessage(lowValue, highValue));
            }
            catch (Exception ex)
            {
                // Faults from the queued write reach this catch through the await, along with any
                // failure from the messenger.
                MessageBox.Show($"Error setting PS-THDL: {ex.Message}");
            }
        }

        /// <summary>
        /// Converts value to Proximity sensor High threshold and writes by PS-THD command to the PS-THDH register.
        /// </summary>
        [RelayCommand]
        private async Task EnterTHDHCancellation()
        {
            try
            {
                // Read the same way as in the low command, so the message reports the current low
                // input even if that value was never written to the sensor.
                ushort lowValue = (ushort)THDLCancellationValue;
                ushort highValue = (ushort)THDHCancellationValue;
                // The write is queued as in EnterTHDLCancellation, and its exceptions are caught here.
                await (_thresholdWrite = _thresholdWrite.ContinueWith(_ => _prox!.SET_PS_THDH(highValue), TaskScheduler.Default));
                // Send message to update graph cancellation levels
                _messenger.Send(new ThresholdChangedMessage(lowValue, highValue));
            }
            catch (Exception ex)
            {
                MessageBox.Show($"Error setting PS-THDH: {ex.Message}");
            }
        }
        #endregion

        /// <summary>
        /// Both dependencies are required. The action table is built last, after _prox is assigned,
        /// because its lambdas capture the sensor.
        /// </summary>
        public Interrupt_ViewModel(ProxSensor prox, IMessenger messenger)
        {
            _prox = prox ?? throw new ArgumentNullException(nameof(prox));
            _messenger = messenger ?? throw new ArgumentNullException(nameof(messenger));
            ConfigureActions();
        }
    }

}
