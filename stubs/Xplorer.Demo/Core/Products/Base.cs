// Stands in for the host framework (Xplorer.Demo), which is not available here.
using System.Reflection;
using CommunityToolkit.Mvvm.ComponentModel;
using Microsoft.Extensions.Logging;
using Xplorer.Demo.Core.Services.Configuration;
using Xplorer.Demo.Core.Usb.Abstractions;

namespace Xplorer.Demo.Core.Products.Base;

/// <summary>
/// Hands the configuration service's current values to the initialization.
/// </summary>
public class InitializationConfigProvider<T> : IInitializationConfigProvider
{
    private readonly IGenericConfigurationService<T> _configurationService;

    public InitializationConfigProvider(IGenericConfigurationService<T> configurationService)
    {
        _configurationService = configurationService;
    }

    public Dictionary<string, object> GetInitializationConfig() => _configurationService.GetValues();
}

public abstract class SensorInitializationBase
{
    private readonly IInitializationConfigProvider _configProvider;
    private readonly ILogger? _logger;

    protected SensorInitializationBase(IInitializationConfigProvider configProvider, ILogger? logger)
    {
        _configProvider = configProvider;
        _logger = logger;
    }

    public abstract Task InitializeWithConfiguration(Dictionary<string, object> config);

    public Task InitializeAsync()
    {
        var config = _configProvider.GetInitializationConfig();
        _logger?.LogInformation("Initializing sensor with {Count} configured values", config.Count);
        return InitializeWithConfiguration(config);
    }

    /// <summary>
    /// The value under key converted to T (an enum from its numeric value), else the default.
    /// </summary>
    protected T GetConfigValue<T>(Dictionary<string, object> config, string key, T defaultValue)
    {
        if (!config.TryGetValue(key, out var value))
            return defaultValue;
        if (typeof(T).IsEnum)
            return (T)Enum.ToObject(typeof(T), value);
        return (T)Convert.ChangeType(value, typeof(T));
    }
}

/// <summary>
/// Register access for a sensor whose register map is TTable: each register class holds a static
/// Address and the nested classes High (msb) and Low (lsb), whose enums are the fields.
/// </summary>
public abstract class SensorBase<TTable>
{
    private readonly IUsbLibrary _usbLibrary;
    private readonly IGenericConfigurationService<TTable> _configService;
    private readonly object _registerLock = new();

    protected SensorBase(IUsbLibrary usbLibrary, IGenericConfigurationService<TTable> configService)
    {
        _usbLibrary = usbLibrary;
        _configService = configService;
    }

    public byte SlaveAddress { get; protected set; }

    /// <summary>
    /// Writes value into the field named by the setter (SET_PS_IT writes PS_IT), keeps the other
    /// bits of the register, and records the value under the field name.
    /// </summary>
    protected void WriteRegister(byte value, string methodName)
    {
        var name = methodName.StartsWith("SET_") ? methodName[4..] : methodName;
        var field = typeof(TTable).GetNestedTypes()
            .SelectMany(register => register.GetNestedTypes())
            .SelectMany(half => half.GetNestedTypes())
            .FirstOrDefault(type => type.IsEnum && type.Name == name)
            ?? throw new ArgumentException($"No register field {name}", nameof(methodName));
        var half = field.DeclaringType!;
        var command = AddressOf(half.DeclaringType!)!.Value;
        var mask = Enum.GetValues(field).Cast<object>().Aggregate(0, (bits, v) => bits | Convert.ToInt32(v));
        var index = half.Name == "High" ? 1 : 0;

        lock (_registerLock)
        {
            var word = ReadRegister(command, 2);
            word[index] = (byte)(word[index] & ~mask | value);
            _usbLibrary.I2CWrite(SlaveAddress, new[] { command, word[0], word[1] });
            _configService.SetValue(name, value);
        }
    }

    /// <summary>
    /// Writes (command, lsb, msb) and records the word under the register's name.
    /// </summary>
    protected void WriteRegister16(byte command, byte lsb, byte msb)
    {
        var register = typeof(TTable).GetNestedTypes()
            .FirstOrDefault(type => AddressOf(type) == command)
            ?? throw new ArgumentException($"No register with command code 0x{command:X2}", nameof(command));

        lock (_registerLock)
        {
            _usbLibrary.I2CWrite(SlaveAddress, new[] { command, lsb, msb });
            _configService.SetValue(register.Name, (ushort)(lsb | msb << 8));
        }
    }

    protected byte[] ReadRegister(byte command, int length) => _usbLibrary.I2CRead(SlaveAddress, command, length);

    protected static (byte, byte) SplitU16(ushort value) => ((byte)(value & 0xFF), (byte)(value >> 8));

    /// <summary>
    /// The command code of a register class, or null for a nested type that has none.
    /// </summary>
    private static byte? AddressOf(Type register) =>
        register.GetProperty("Address", BindingFlags.Public | BindingFlags.Static)?.GetValue(null) is { } address
            ? Convert.ToByte(address)
            : null;
}

/// <summary>
/// Base of the settings view models: each setting key runs its action from _actions.
/// </summary>
public abstract class ViewModelBase : ObservableRecipient
{
    protected readonly Dictionary<string, Action> _actions = new();

    protected abstract void ConfigureActions();

    /// <summary>
    /// Runs the key's action with Task.Run; an unknown or null key throws ArgumentException.
    /// </summary>
    public virtual void SettingSelected(object parameter)
    {
        if (parameter?.ToString() is string key && _actions.TryGetValue(key, out var action))
            _ = Task.Run(action);
        else
            throw new ArgumentException($"Unknown setting key: {parameter}");
    }
}
