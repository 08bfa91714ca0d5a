/*
 * Links named emitter settings to sensor writes for LED current, integration time and pulse count.
 * The constructor fills a string-keyed action table. Each entry writes one value, either to the
 * current field of PS_CONF3 High or to the PS_IT or PS_MPS field of PS_CONF2 High. SettingSelected
 * passes the chosen name on to the base class. The boolean flags record which option in each group
 * the view shows as selected.
 */
using System;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Xplorer.Demo.Core.Products.Base;

namespace VCNL36758.Proximity.Emitter;

/// <summary>
/// Emitter view model
/// </summary>
public partial class Emitter_ViewModel : ViewModelBase
{
    private readonly ProxSensor _prox;
    [ObservableProperty] public bool _isPSCURRENTENSelected = true;
    [ObservableProperty] public bool _isPSCURRENT70mASelected;
    [ObservableProperty] public bool _isPSCURRENT95mASelected;
    [ObservableProperty] public bool _isPSCURRENT110mASelected;
    [ObservableProperty] public bool _isPSCURRENT130mASelected;
    [ObservableProperty] public bool _isPSCURRENT170mASelected;
    [ObservableProperty] public bool _isPSCURRENT200mASelected;
    [ObservableProperty] public bool _isPSCURRENT220mASelected;
    /// <summary>
    /// Initial view selections are 240 mA, 4T and 8P, but the constructor sends none of them to the
    /// sensor.
    /// </summary>
    [ObservableProperty] public bool _isPSCURRENT240mASelected = true;
    [ObservableProperty] public bool _isPS_IT_1TSelected;
    [ObservableProperty] public bool _isPS_IT_2TSelected;
    [ObservableProperty] public bool _isPS_IT_4TSelected = true;
    [ObservableProperty] public bool _isPS_IT_8TSelected;
    [ObservableProperty] public bool _isPS_MPS_1PSelected;
    [ObservableProperty] public bool _isPS_MPS_2PSelected;
    [ObservableProperty] public bool _isPS_MPS_4PSelected;
    [ObservableProperty] public bool _isPS_MPS_8PSelected = true;

    /// <summary>
    /// Throwing on a null sensor here lets every action built afterwards call _prox directly.
    /// </summary>
    public Emitter_ViewModel(ProxSensor prox)
    {
        _prox = prox ?? throw new ArgumentNullException(nameof(prox));
        ConfigureActions();
    }

    protected override void ConfigureActions()
    {
        // Clearing first keeps a repeated call from leaving stale entries; with no sensor the
        // table stays empty.
        _actions.Clear();

        if (_prox is null)
            return;

        // The keys repeat the register value names, so a setting name outside these sixteen finds
        // no action.
        _actions["PS_CURRENT_70mA"] = () => _prox.SET_PS_CURRENT(RegisterTable.PS_CONF3.High.PS_CURRENT.PS_CURRENT_70mA);
        _actions["PS_CURRENT_95mA"] = () => _prox.SET_PS_CURRENT(RegisterTable.PS_CONF3.High.PS_CURRENT.PS_CURRENT_95mA);
        _actions["PS_CURRENT_110mA"] = () => _prox.SET_PS_CURRENT(RegisterTable.PS_CONF3.High.PS_CURRENT.PS_CURRENT_110mA);
        _actions["PS_CURRENT_130mA"] = () => _prox.SET_PS_CURRENT(RegisterTable.PS_CONF3.High.PS_CURRENT.PS_CURRENT_130mA);
        _actions["PS_CURRENT_170mA"] = () => _prox.SET_PS_CURRENT(RegisterTable.PS_CONF3.High.PS_CURRENT.PS_CURRENT_170mA);
        _actions["PS_CURRENT_200mA"] = () => _prox.SET_PS_CURRENT(RegisterTable.PS_CONF3.High.PS_CURRENT.PS_CURRENT_200mA);
        _actions["PS_CURRENT_220mA"] = () => _prox.SET_PS_CURRENT(RegisterTable.PS_CONF3.High.PS_CURRENT.PS_CURRENT_220mA);
        _actions["PS_CURRENT_240mA"] = () => _prox.SET_PS_CURRENT(RegisterTable.PS_CONF3.High.PS_CURRENT.PS_CURRENT_240mA);

        _actions["PS_IT_1T"] = () => _prox.SET_PS_IT(RegisterTable.PS_CONF2.High.PS_IT.PS_IT_1T);
        _actions["PS_IT_2T"] = () => _prox.SET_PS_IT(RegisterTable.PS_CONF2.High.PS_IT.PS_IT_2T);
        _actions["PS_IT_4T"] = () => _prox.SET_PS_IT(RegisterTable.PS_CONF2.High.PS_IT.PS_IT_4T);
        _actions["PS_IT_8T"] = () => _prox.SET_PS_IT(RegisterTable.PS_CONF2.High.PS_IT.PS_IT_8T);

        // The pulse-count options share PS_CONF2 High with the integration-time options above.
        _actions["PS_MPS_1P"] = () => _prox.SET_PS_MPS(RegisterTable.PS_CONF2.High.PS_MPS.PS_MPS_1P);
        _actions["PS_MPS_2P"] = () => _prox.SET_PS_MPS(RegisterTable.PS_CONF2.High.PS_MPS.PS_MPS_2P);
        _actions["PS_MPS_4P"] = () => _prox.SET_PS_MPS(RegisterTable.PS_CONF2.High.PS_MPS.PS_MPS_4P);
        _actions["PS_MPS_8P"] = () => _prox.SET_PS_MPS(RegisterTable.PS_CONF2.High.PS_MPS.PS_MPS_8P);
    }

    /// <summary>
    /// Handles setting selection by executing the corresponding action.
    /// </summary>
    /// <param name="parameter">The name of the selected setting</param>
    [RelayCommand]
    public override void SettingSelected(object parameter) { base.SettingSelected(parameter); }
}
