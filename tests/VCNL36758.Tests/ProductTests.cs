/*
 * Tests the product module in a service container registered like the host's, with the product's
 * device, view-model and chart registrations, a SimulatedI2CBridge at 0x60 standing in for the
 * sensor, and a navigation double that only records calls. Assertions check the 16-bit word the
 * bridge holds for each command code. Most tests run ManualInitial first and then change one
 * setting, call a ProxSensor setter or drive the reading loop of SensorControlService. Every
 * container uses WeakReferenceMessenger.Default, so a message sent in one test also reaches any
 * service from another test that is still registered.
 */
using System.Reflection;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.DependencyInjection;
using VCNL36758.ChartProvider;
using VCNL36758.Proximity;
using VCNL36758.Proximity.Basic;
using VCNL36758.Proximity.Cancellation;
using VCNL36758.Proximity.Detector;
using VCNL36758.Proximity.Emitter;
using VCNL36758.Proximity.Measurement;
using VCNL36758.Proximity.TabControl;
using Xplorer.Demo.Core.I2C.Device;
using Xplorer.Demo.Core.Messages;
using Xplorer.Demo.Core.Navigation;
using Xplorer.Demo.Core.Services;
using Xplorer.Demo.Core.Usb.Abstractions;
using Xplorer.Demo.UI.Charting;
using Xunit;
using Code = VCNL36758.RegisterTable.Command_Code;

namespace VCNL36758.Tests;

/// <summary>
/// Each test gets a container built as the host builds it, with the product's own device,
/// view-model and chart registrations; the bridge holds the sensor's registers.
/// </summary>
public class ProductTests
{
    /// <summary>
    /// Answers only to address 0x60; any other address makes reads and writes throw IOException. A
    /// register that was never written reads as 0.
    /// </summary>
    private readonly SimulatedI2CBridge _bridge = new(0x60);
    /// <summary>
    /// Records the view-model type of each NavigateSubTo call instead of showing views.
    /// </summary>
    private readonly RecordingNavigation _navigation = new();
    private readonly ServiceProvider _provider;

    public ProductTests()
    {
        // Same registrations as the host program, except that the bridge and navigation are this
        // class's own instances, so tests can inspect them.
        var services = new ServiceCollection();
        services.AddSingleton<IMessenger>(WeakReferenceMessenger.Default);
        services.AddSingleton<IUsbLibrary>(_bridge);
        services.AddSingleton<SensorControlService>();
        services.AddSingleton<ChartViewModel>();
        services.AddSingleton<INavigationService>(_navigation);
        // RegisterViews names WPF views, which cannot load here.
        foreach (var register in new[] { "RegisterDeviceServices", "RegisterViewModels", "RegisterChartServices" })
        {
            // The methods are looked up as non-public static methods that take the service
            // collection. A renamed method leaves GetMethod null, and the call then throws
            // NullReferenceException.
            typeof(ProductRegistration).GetMethod(register, BindingFlags.NonPublic | BindingFlags.Static)!
                .Invoke(null, new object[] { services });
        }
        _provider = services.BuildServiceProvider();
    }

    private SensorControlService Control => _provider.GetRequiredService<SensorControlService>();

    private ushort Register(Code code) => _bridge.GetRegister((byte)code);

    /// <summary>
    /// Polls for up to 2000 ms and fails the test if the condition never holds. It is needed after
    /// Execute, because the test does not await the write that the command starts.
    /// </summary>
    private static void WaitFor(Func<bool> condition) => Assert.True(SpinWait.SpinUntil(condition, 2000));

    [Fact]
    public async Task ManualInitial_WritesStartUpRegisterSet()
    {
        await Control.ManualInitial();

        Assert.Equal(0x0283, Register(Code.PS_CONF1));
        Assert.Equal(0xBC84, Register(Code.PS_CONF2));
        Assert.Equal(0xE70C, Register(Code.PS_CONF3));
        Assert.Equal(200, Register(Code.PS_THDL));
        Assert.Equal(1000, Register(Code.PS_THDH));
        Assert.Equal(10, Register(Code.PS_CANC));
    }

    [Fact]
    public async Task ManualInitial_AppliesChangedSettingInsteadOfDefault()
    {
        await Control.ManualInitial();
        Command(_provider.GetRequiredService<Emitter_ViewModel>()).Execute("PS_IT_1T");
        // 0xBC84 becomes 0x3C84: only 0x8000, the top bit of the high byte, changes.
        WaitFor(() => Register(Code.PS_CONF2) == 0x3C84);

        // Zeroing the register forces the second ManualInitial to rewrite it. Getting 0x3C84 back
        // rather than the start-up 0xBC84 shows that the changed setting is applied.
        _bridge.SetRegister((byte)Code.PS_CONF2, 0);
        await Control.ManualInitial();

        Assert.Equal(0x3C84, Register(Code.PS_CONF2));
    }

    /// <summary>
    /// Each expected word differs from the start-up word only in the field's bits: 0xBC84→0xB884
    /// (0x0400), 0xE70C→0xE00C (0x0700), 0xBC84→0xBC04 (0x0080), 0xE70C→0xE704 (0x0008).
    /// </summary>
    [Theory]
    [InlineData(typeof(Detector_ViewModel), "PS_HG_x1", Code.PS_CONF2, 0xB884)]
    [InlineData(typeof(Emitter_ViewModel), "PS_CURRENT_70mA", Code.PS_CONF3, 0xE00C)]
    [InlineData(typeof(Measurement_ViewModel), "PS_PERIOD_10ms", Code.PS_CONF2, 0xBC04)]
    [InlineData(typeof(Cancellation_ViewModel), "PS_OFFSET_DIS", Code.PS_CONF3, 0xE704)]
    public async Task Setting_WritesItsFieldOnly_AndRefusesUnknownKey(Type viewModel, string key, Code register, int expected)
    {
        await Control.ManualInitial();
        var command = Command(_provider.GetRequiredService(viewModel));

        command.Execute(key);

        WaitFor(() => Register(register) == expected);
        // Execute must throw for an unknown key itself, not inside a task it started.
        Assert.Throws<ArgumentException>(() => command.Execute("PS_UNKNOWN"));
    }

    [Fact]
    public async Task SmartPersistence_LeavesInterruptModeAlone()
    {
        await Control.ManualInitial();
        var prox = _provider.GetRequiredService<ProxSensor>();

        // 0xBC84 becomes 0xBC86 and back: only 0x0002 changes, so the neighbouring bits of the low
        // byte keep their values.
        prox.SET_PS_SMART_PERS(RegisterTable.PS_CONF2.Low.PS_SMART_PERS.PS_SMART_PERS_EN);
        Assert.Equal(0xBC86, Register(Code.PS_CONF2));
        prox.SET_PS_SMART_PERS(RegisterTable.PS_CONF2.Low.PS_SMART_PERS.PS_SMART_PERS_DIS);
        Assert.Equal(0xBC84, Register(Code.PS_CONF2));
    }

    [Fact]
    public async Task ThresholdsAndCancellation_GoOutLsbFirst_AndSurviveManualInitial()
    {
        // No ManualInitial here, so the registers start at 0 and each setter writes the whole
        // word.
        var prox = _provider.GetRequiredService<ProxSensor>();

        prox.SET_PS_THDL(0x1234);
        prox.SET_PS_THDH(0xABCD);
        prox.SET_PS_CANC(0x0102);

        // The bridge stores data[1] | data[2] << 8, so 0x1234 matches only if 0x34 went out first.
        Assert.Equal(0x1234, Register(Code.PS_THDL));
        Assert.Equal(0xABCD, Register(Code.PS_THDH));
        Assert.Equal(0x0102, Register(Code.PS_CANC));
        Assert.Equal(0x1234, prox.GET_PS_THDL());
        Assert.Equal(0xABCD, prox.GET_PS_THDH());

        _bridge.SetRegister((byte)Code.PS_THDL, 0);
        _bridge.SetRegister((byte)Code.PS_CANC, 0);
        // THDL and CANC come back as the written values, not the start-up 200 and 10. THDH was not
        // zeroed, so it is not checked.
        await Control.ManualInitial();

        Assert.Equal(0x1234, Register(Code.PS_THDL));
        Assert.Equal(0x0102, Register(Code.PS_CANC));
    }

    [Fact]
    public async Task Reading_PublishesProximityUntilStopped_AndChartTagsIt()
    {
        var values = new List<ushort>();
        var tagged = new List<(string, string, ushort)>();
        // The loop calls OnNext on a pool thread while the test reads the list, hence the locks.
        using var psSubscription = Control.Sensor0x60PsStream.Subscribe(value => { lock (values) values.Add(value); });
        // The chart stream should carry the same readings, tagged with the product name and the
        // address text.
        var chart = Assert.IsType<VCNL36758ChartConfiguration>(_provider.GetRequiredService<IChartConfiguration>());
        using var chartSubscription = chart.GetDataStream().Subscribe(sample => { lock (tagged) tagged.Add(sample); });
        _bridge.SetRegister((byte)Code.PS_DATA, 321);

        await Control.StartReadProximityAsync();
        // Waits until a reading has gone through both the sensor stream and the chart stream.
        WaitFor(() => { lock (tagged) return tagged.Contains(("VCNL36758", "0x60", 321)); });
        // StopAsync waits for the loop to end. Putting 999 in PS_DATA and waiting 300 ms, three of
        // the default 100 ms intervals, shows that no read follows the stop.
        await Control.StopAsync();
        _bridge.SetRegister((byte)Code.PS_DATA, 999);
        await Task.Delay(300);

        lock (values)
        {
            Assert.Contains((ushort)321, values);
            Assert.DoesNotContain((ushort)999, values);
        }
        // Without AF continuous mode the loop never triggers, so the trigger bit 0x20 stays clear.
        Assert.Equal(0, Register(Code.PS_CONF3) & 0x20);
    }

    [Fact]
    public async Task AfContinuousReading_TriggersEachMeasurement()
    {
        // The service registers with the messenger when it is constructed, so it must be resolved
        // before the message is sent.
        var control = Control;
        WeakReferenceMessenger.Default.Send(new ProxModeSelectChanged((false, false, true)));

        await control.StartReadProximityAsync();
        // Only a trigger sets 0x20. StopAsync then ends the loop so that it cannot run into later
        // tests.
        WaitFor(() => (Register(Code.PS_CONF3) & 0x20) != 0);
        await control.StopAsync();
    }

    [Fact]
    public async Task TriggerRead_SetsTriggerAndPublishesOnce_AndInterruptFlagsArePublished()
    {
        var values = new List<ushort>();
        var flags = new List<ushort>();
        // No locks are needed: both calls are awaited, so each OnNext has finished before the
        // asserts.
        using var psSubscription = Control.Sensor0x60PsStream.Subscribe(values.Add);
        using var interruptSubscription = Control.SensorInterruptStream.Subscribe(flags.Add);
        _bridge.SetRegister((byte)Code.PS_DATA, 55);
        _bridge.SetRegister((byte)Code.INT_FLAG, 0x0A00);

        await Control.TriggerReadProximityAsync();
        await Control.ReadInterruptAsync();

        // PS_CONF3 started at 0, so 0x20 is exactly the trigger bit.
        Assert.Equal(0x20, Register(Code.PS_CONF3) & 0x20);
        Assert.Equal(new ushort[] { 55 }, values);
        Assert.Equal(new ushort[] { 0x0A00 }, flags);
    }

    [Fact]
    public void ProximityTab_NavigatesByTag_AndIgnoresUnknownTags()
    {
        // Building the tab view model already navigates once, to Basic_ViewModel.
        var tab = _provider.GetRequiredService<ProximityTab_ViewModel>();
        Assert.Equal(new[] { typeof(Basic_ViewModel) }, _navigation.Visited);

        tab.NavigateToSubViewCommand.Execute("Emitter");

        Assert.Equal(typeof(Emitter_ViewModel), _navigation.Visited.Last());
        Assert.True(tab.IsEmitterSelected);
        Assert.False(tab.IsBasicSelected);

        // An unknown name, a numeric string and a non-string tag must not navigate. The count
        // stays 2 and the sub view stays Emitter.
        foreach (var tag in new object[] { "Nowhere", "42", 3 })
            tab.NavigateToSubViewCommand.Execute(tag);

        Assert.Equal(2, _navigation.Visited.Count);
        Assert.Equal(ProxSubView.Emitter, tab.CurrentSubView);
    }

    /// <summary>
    /// Reads the property by reflection. A view model without it makes GetProperty return null, so
    /// GetValue throws NullReferenceException.
    /// </summary>
    private static ICommand Command(object viewModel) =>
        (ICommand)viewModel.GetType().GetProperty("SettingSelectedCommand")!.GetValue(viewModel)!;

    private sealed class RecordingNavigation : INavigationService
    {
        public List<Type> Visited { get; } = new();

        public void NavigateSubTo<TViewModel>() where TViewModel : class => Visited.Add(typeof(TViewModel));
    }
}
