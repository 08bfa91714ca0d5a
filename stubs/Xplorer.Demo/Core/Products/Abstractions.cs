// Stands in for the host framework (Xplorer.Demo), which is not available here.
using Microsoft.Extensions.DependencyInjection;

namespace Xplorer.Demo.Core.Products.Abstractions;

/// <summary>
/// The entry point through which the host loads a product module.
/// </summary>
public interface IProductRegistration
{
    void RegisterProductServices(IServiceCollection services);
}

/// <summary>
/// The host's handle on a product's sensor, driven by SensorControlService.
/// </summary>
public interface ISensorDevice
{
    Task InitializeAsync();
    void Trigger();
    ushort ReadProximity();
    ushort ReadInterruptFlags();
}
