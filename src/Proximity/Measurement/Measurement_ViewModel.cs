/*
 * View model for the measurement page: it maps four PS_PERIOD setting keys to sensor writes and
 * announces the reading interval over the messenger. The interval is sent only while
 * IsReadingSpeedEnabled is true. Receive switches that flag from ReadingStatusChanged messages, so
 * interval editing is locked while a message's Value is true.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using CommunityToolkit.Mvvm.Messaging.Messages;
using System;
using System.Windows;
using Xplorer.Demo.Core.Messages;
using Xplorer.Demo.Core.Products.Base;

namespace VCNL36758.Proximity.Measurement;

public partial class Measurement_ViewModel : ViewModelBase, IRecipient<ReadingStatusChanged>
{
    private readonly ProxSensor _prox;
    private readonly IMessenger _messenger;

    /// <summary>
    /// Four period flags for the selection controls; only the 10ms flag starts true.
    /// </summary>
    [ObservableProperty]
    private bool _isPSPERIOD10msSelected = true;

    [ObservableProperty]
    private bool _isPSPERIOD20msSelected;

    [ObservableProperty]
    private bool _isPSPERIOD40msSelected;

    [ObservableProperty]
    private bool _isPSPERIOD80msSelected;

    [ObservableProperty]
    private double _readingIntervalValue = 100;

    [ObservableProperty]
    private bool _isReadingSpeedEnabled = true;


    public Measurement_ViewModel(ProxSensor prox, IMessenger messenger)
    {
        _prox = prox ?? throw new ArgumentNullException(nameof(prox));
        _messenger = messenger ?? throw new ArgumentNullException(nameof(messenger));
        ConfigureActions();

        IsActive = true;
    }

    protected override void ConfigureActions()
    {
        _actions.Clear();
        if (_prox == null) return;

        // Each key maps to one write of a PS_PERIOD value from RegisterTable.PS_CONF2.Low.
        _actions["PS_PERIOD_10ms"] = () => _prox.SET_PS_PERIOD(RegisterTable.PS_CONF2.Low.PS_PERIOD.PS_PERIOD_10ms);
        _actions["PS_PERIOD_20ms"] = () => _prox.SET_PS_PERIOD(RegisterTable.PS_CONF2.Low.PS_PERIOD.PS_PERIOD_20ms);
        _actions["PS_PERIOD_40ms"] = () => _prox.SET_PS_PERIOD(RegisterTable.PS_CONF2.Low.PS_PERIOD.PS_PERIOD_40ms);
        _actions["PS_PERIOD_80ms"] = () => _prox.SET_PS_PERIOD(RegisterTable.PS_CONF2.Low.PS_PERIOD.PS_PERIOD_80ms);
    }

    [RelayCommand]
    public override void SettingSelected(object parameter)
    {
        base.SettingSelected(parameter);
    }

    [RelayCommand]
    private void SetReadingInterval()
    {
        try
        {
            // When disabled, the change is dropped, not queued, so an interval edited during
            // reading is not sent later by this method.
            if(IsReadingSpeedEnabled is true)
            {
                _messenger.Send(new ReadingIntervalChanged(ReadingIntervalValue));
            }
        }
        catch (Exception ex)
        {
            // A send failure is shown to the user instead of escaping the handler.
            MessageBox.Show("Error setting reading interval: " + ex.Message);
        }
    }

    public void Receive(ReadingStatusChanged message)
    {
        IsReadingSpeedEnabled = !message.Value;
    }
}
