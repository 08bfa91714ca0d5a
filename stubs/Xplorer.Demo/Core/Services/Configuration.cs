// Stands in for the host framework (Xplorer.Demo), which is not available here.
namespace Xplorer.Demo.Core.Services.Configuration;

/// <summary>
/// The shared store of the current field values of register table T.
/// </summary>
public interface IGenericConfigurationService<T>
{
    void SetValue(string key, object value);

    /// <summary>
    /// Returns a copy of the stored values.
    /// </summary>
    Dictionary<string, object> GetValues();
}

public class GenericConfigurationService<T> : IGenericConfigurationService<T>
{
    private readonly Dictionary<string, object> _values = new();

    public void SetValue(string key, object value)
    {
        lock (_values)
        {
            _values[key] = value;
        }
    }

    public Dictionary<string, object> GetValues()
    {
        lock (_values)
        {
            return new Dictionary<string, object>(_values);
        }
    }
}

/// <summary>
/// Registered by the product and called by nothing.
/// </summary>
public class ConfigurationUpdateDelegate<T>
{
}

public interface IInitializationConfigProvider
{
    Dictionary<string, object> GetInitializationConfig();
}
