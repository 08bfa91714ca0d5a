// Stands in for the host framework (Xplorer.Demo), which is not available here.
using System.Reactive.Subjects;
using CommunityToolkit.Mvvm.Messaging;
using Xplorer.Demo.Core.Messages;
using Xplorer.Demo.Core.Products.Abstractions;

namespace Xplorer.Demo.Core.Services;

/// <summary>
/// Drives the product's sensor: initialization, continuous or triggered proximity readings and
/// interrupt reads, published on the streams.
/// </summary>
public class SensorControlService : IRecipient<ReadingIntervalChanged>, IRecipient<ProxModeSelectChanged>
{
    private readonly ISensorDevice _device;
    private readonly Subject<ushort> _psSubject = new();
    private readonly Subject<ushort> _interruptSubject = new();
    private TimeSpan _interval = TimeSpan.FromMilliseconds(100);
    private bool _isAFCont;
    private CancellationTokenSource? _reading;
    private Task _readLoop = Task.CompletedTask;

    public SensorControlService(ISensorDevice device, IMessenger messenger)
    {
        _device = device;
        messenger.RegisterAll(this);
    }

    public IObservable<ushort> Sensor0x60PsStream => _psSubject;

    public IObservable<ushort> SensorInterruptStream => _interruptSubject;

    public void Receive(ReadingIntervalChanged message) => _interval = TimeSpan.FromMilliseconds(message.Value);

    public void Receive(ProxModeSelectChanged message) => _isAFCont = message.IsAFCont;

    public Task ManualInitial() => _device.InitializeAsync();

    /// <summary>
    /// Starts the reading loop; in AF continuous mode each measurement is triggered first.
    /// </summary>
    public Task StartReadProximityAsync()
    {
        var reading = new CancellationTokenSource();
        _reading = reading;
        _readLoop = Task.Run(async () =>
        {
            while (!reading.IsCancellationRequested)
            {
                if (_isAFCont)
                    _device.Trigger();
                _psSubject.OnNext(_device.ReadProximity());
                try
                {
                    await Task.Delay(_interval, reading.Token);
                }
                catch (OperationCanceledException)
                {
                }
            }
        });
        return Task.CompletedTask;
    }

    /// <summary>
    /// Ends the reading loop and waits for it.
    /// </summary>
    public async Task StopAsync()
    {
        _reading?.Cancel();
        await _readLoop;
    }

    public Task TriggerReadProximityAsync() => Task.Run(() =>
    {
        _device.Trigger();
        _psSubject.OnNext(_device.ReadProximity());
    });

    public Task ReadInterruptAsync() => Task.Run(() => _interruptSubject.OnNext(_device.ReadInterruptFlags()));
}
