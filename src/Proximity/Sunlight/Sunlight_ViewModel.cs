/*
 * View model for the sunlight-cancellation settings: it maps setting keys to PS_CONF3 writes on
 * the sensor and runs the chosen write off the UI thread. SettingSelected accepts a plain key such
 * as "LEVEL2" or a "PS_SC:ON"/"PS_SC:OFF" pair. It turns a pair into the enable or disable key and
 * mirrors it into the four level flags. Unknown keys, a null parameter and errors from the write
 * all end in a message box.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using System;
using System.Threading.Tasks;
using System.Windows;
using Xplorer.Demo.Core.Products.Base;

namespace VCNL36758.Proximity.Sunlight;

public partial class Sunlight_ViewModel : ViewModelBase
{
    private readonly ProxSensor _prox;

    [ObservableProperty]
    private bool _isSelected = true;

    [ObservableProperty]
    private bool _isLevel1Selected = true;

    [ObservableProperty]
    private bool _isLevel2Selected;

    [ObservableProperty]
    private bool _isLevel3Selected;

    [ObservableProperty]
    private bool _isLevel4Selected;


    public Sunlight_ViewModel(ProxSensor prox)
    {
        _prox = prox ?? throw new ArgumentNullException(nameof(prox));
        ConfigureActions();
    }

    protected override void ConfigureActions()
    {
        _actions.Clear();
        if (_prox == null) return;

        // Enabling writes two fields in sequence, the enable bit and then level 1, so the sensor
        // restarts at level 1 whatever level was chosen before.
        _actions["PS_SC_EN"] = () => { _prox.SET_PS_SC_EN(RegisterTable.PS_CONF3.High.PS_SC_EN.PS_SC_EN_EN); _prox.SET_PS_SC_LEVEL(RegisterTable.PS_CONF3.High.PS_SC_LEVEL.PS_SC_LEVEL1); };
        _actions["PS_SC_DIS"] = () => _prox.SET_PS_SC_EN(RegisterTable.PS_CONF3.High.PS_SC_EN.PS_SC_EN_DIS);
        _actions["LEVEL1"] = () => _prox.SET_PS_SC_LEVEL(RegisterTable.PS_CONF3.High.PS_SC_LEVEL.PS_SC_LEVEL1);
        _actions["LEVEL2"] = () => _prox.SET_PS_SC_LEVEL(RegisterTable.PS_CONF3.High.PS_SC_LEVEL.PS_SC_LEVEL2);
        _actions["LEVEL3"] = () => _prox.SET_PS_SC_LEVEL(RegisterTable.PS_CONF3.High.PS_SC_LEVEL.PS_SC_LEVEL3);
        _actions["LEVEL4"] = () => _prox.SET_PS_SC_LEVEL(RegisterTable.PS_CONF3.High.PS_SC_LEVEL.PS_SC_LEVEL4);
    }

    [RelayCommand]
    public override async void SettingSelected(object parameter)
    {
        try
        {
            string key = parameter?.ToString();
            if (key != null)
            {
                string actKey = key;
                if (key.Contains(":"))
                {
                    // "PS_SC:ON" or "PS_SC:OFF" 형식 파싱
                    var parts = key.Split(':');
                    // A key with more than one colon, such as "PS_SC:ON:1", skips this block and
                    // is looked up whole, so it fails as unknown.
                    if (parts.Length == 2)
                    {
                        string setting = parts[0];
                        string state = parts[1];
                        if (setting == "PS_SC" && state == "ON")
                        {
                            // The UI flag moves back to level 1, which the PS_SC_EN action
                            // writes to the sensor with the enable.
                            IsLevel1Selected = true;
                        }
                        else if (setting == "PS_SC" && state == "OFF")
                        {
                            // OFF clears every level flag, while ON above sets only level 1 and
                            // leaves the others untouched.
                            IsLevel1Selected = false;
                            IsLevel2Selected = false;
                            IsLevel3Selected = false;
                            IsLevel4Selected = false;
                        }
                        // Any state other than "ON" maps to disable: "PS_SC:ON" becomes "PS_SC_EN"
                        // and "PS_SC:off" becomes "PS_SC_DIS"; a setting other than PS_SC, such as
                        // "X:ON", becomes "X_EN" and is rejected as unknown.
                        actKey = (state == "ON") ? $"{setting}_EN" : $"{setting}_DIS";
                    }
                }
                if (_actions.TryGetValue(actKey, out var action))
                {
                    // The sensor write runs on the thread pool so the UI thread does not block. It
                    // is awaited, so an exception thrown inside the action reaches the catch below.
                    await Task.Run(() => action());
                }
                else
                {
                    throw new ArgumentException($"Unknown setting key: {actKey}");
                }
            }
            else
            {
                throw new ArgumentException($"Invalid parameter: {parameter}");
            }
        }
        catch (Exception ex)
        {
            // Because the method is async void, this catch is the only place where errors from the
            // awaited write surface.
            MessageBox.Show(ex.Message);
        }
    }
}
