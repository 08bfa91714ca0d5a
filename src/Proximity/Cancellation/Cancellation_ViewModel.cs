/*
 * Sends PS cancellation settings to the prox sensor: an offset on/off pair of actions reached
 * through the base SettingSelected, and a numeric cancellation value written by the
 * EnterCancellation command.
 */
using Microsoft.Extensions.Logging;
using Xplorer.Demo.Core.Products.Base;
using CommunityToolkit.Mvvm.Messaging;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.ComponentModel;

namespace VCNL36758.Proximity.Cancellation
{
    public partial class Cancellation_ViewModel : ViewModelBase
    {
        private readonly ProxSensor _prox;
        [ObservableProperty]
        private double _cancellationValue = 10;
        [ObservableProperty]
        private bool _IscancellationEnabled = true;
        /// <summary>
        /// Tail of the chain of cancellation writes. Each new write is appended to it, so writes
        /// reach the device one at a time in the order entered.
        /// </summary>
        private Task _cancellationWrite = Task.CompletedTask;

        public Cancellation_ViewModel(ProxSensor prox)
        {
            _prox = prox ?? throw new ArgumentNullException(nameof(prox));
            ConfigureActions();
        }

        protected override void ConfigureActions()
        {
            // 每次配置前清空
            _actions.Clear();
            
            if (_prox == null)
                return;
            
            _actions["PS_OFFSET_EN"] = () => _prox.SET_PS_OFFSET(RegisterTable.PS_CONF3.Low.PS_OFFSET.PS_OFFSET_EN);
            _actions["PS_OFFSET_DIS"] = () => _prox.SET_PS_OFFSET(RegisterTable.PS_CONF3.Low.PS_OFFSET.PS_OFFSET_DIS);
        }

        
        [RelayCommand]
        public override void SettingSelected(object parameter)
        {
            base.SettingSelected(parameter);
        }

        [RelayCommand]
        private async Task EnterCancellation()
        {
            try{
                // The cast drops the fraction, so 10.7 is written as 10.
                ushort cancelValue = (ushort)CancellationValue;
                // The register write runs on the thread pool so the UI does not block on the
                // device, after the writes queued before it, so the last value set is the one kept.
                await (_cancellationWrite = _cancellationWrite.ContinueWith(_ => _prox?.SET_PS_CANC(cancelValue), TaskScheduler.Default));
            }catch(Exception ex)
            {
                // ContinueWith runs after the previous write even if that write failed, so one
                // failure does not block later writes. This write's own exception comes out of the
                // await and lands here.
                System.Windows.MessageBox.Show("Error setting PS-CANC: "+ex.Message);
            }
            
        }
    }
}
