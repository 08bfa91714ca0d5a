/*
 * Links named detector settings to sensor writes. The constructor fills a string-keyed action
 * table whose entries turn PS_SD on or off or set the PS_HG gain to x1 or x2, and SettingSelected
 * hands the chosen name to the base class. The flags record which option the view shows as
 * selected, with x2 selected at start.
 */
using System;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Xplorer.Demo.Core.Products.Base;

namespace VCNL36758.Proximity.Detector;

public partial class Detector_ViewModel : ViewModelBase
{
    private readonly ProxSensor _prox;
    [ObservableProperty] public bool _ispssdSelected;
    [ObservableProperty] public bool _ispshgx1Selected;
    [ObservableProperty] public bool _ispshgx2Selected = true;

    public Detector_ViewModel(ProxSensor prox)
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

        _actions["PS_SD_EN"] = () => _prox.SET_PS_SD(RegisterTable.PS_CONF2.Low.PS_SD.PS_SD_EN);
        _actions["PS_SD_DIS"] = () => _prox.SET_PS_SD(RegisterTable.PS_CONF2.Low.PS_SD.PS_SD_DIS);
        _actions["PS_HG_x1"] = () => _prox.SET_PS_HG(RegisterTable.PS_CONF2.High.PS_HG.PS_HG_x1);
        _actions["PS_HG_x2"] = () => _prox.SET_PS_HG(RegisterTable.PS_CONF2.High.PS_HG.PS_HG_x2);
    }

    /// <summary>
    /// Handles setting selection by executing the corresponding action.
    /// </summary>
    /// <param name="parameter">The name of the selected setting</param>
    [RelayCommand] public override void SettingSelected(object parameter) { base.SettingSelected(parameter); }
}
