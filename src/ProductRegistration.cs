/*
 * Registers the sensor's device driver, configuration services, view models, views and chart
 * configuration with the dependency-injection container. RegisterProductServices delegates to four
 * helpers. Every registration is a singleton, so each type resolved from the root provider is
 * built once and then shared. ProxSensor is built by a factory that pulls its dependencies from
 * the container. Initialization depends on that same ProxSensor instance and on the registered
 * IInitializationConfigProvider.
 */
using Microsoft.Extensions.DependencyInjection;
using VCNL36758;
using VCNL36758.ChartProvider;
using Xplorer.Demo.Core.Products.Abstractions;
using VCNL36758.Proximity;
using VCNL36758.Proximity.TabControl;
using VCNL36758.Shell.DashBoard;
using VCNL36758.Proximity.Basic;
using VCNL36758.Proximity.Detector;
using VCNL36758.Proximity.Emitter;
using VCNL36758.Proximity.Interrupt;
using VCNL36758.Proximity.Measurement;
using VCNL36758.Proximity.Sunlight;
using VCNL36758.Proximity.Cancellation;
using Xplorer.Demo.Core.Usb.Abstractions;
using Xplorer.Demo.Core.Services.Configuration;
using Xplorer.Demo.UI.Charting;

namespace VCNL36758
{
    public class ProductRegistration : IProductRegistration
    {
        /// <inheritdoc />
        public void RegisterProductServices(IServiceCollection services)
        {
            RegisterDeviceServices(services);
            RegisterViewModels(services);
            RegisterViews(services);
            RegisterChartServices(services);
        }

        private static void RegisterDeviceServices(IServiceCollection services)
        {
            services.AddSingleton<ISensorDevice, VCNL36758Device>();
            services.AddSingleton<IGenericConfigurationService<RegisterTable>, GenericConfigurationService<RegisterTable>>();
            // Registered by concrete type only, so consumers must request
            // ConfigurationUpdateDelegate<RegisterTable> itself.
            services.AddSingleton<ConfigurationUpdateDelegate<RegisterTable>>();
            services.AddSingleton<IInitializationConfigProvider, InitializationConfigProvider>();

            // Register proximity sensor driver with custom initialization
            services.AddSingleton<ProxSensor>(provider =>
            {
                // GetRequiredService throws InvalidOperationException when a service has no
                // registration, so resolving ProxSensor fails unless IUsbLibrary is registered in
                // the container.
                var usbLibrary = provider.GetRequiredService<IUsbLibrary>();
                // Resolves the singleton configuration service registered above, so the driver and
                // every other consumer share one instance.
                var configService = provider.GetRequiredService<IGenericConfigurationService<RegisterTable>>();
                // A factory is needed because the constructor takes the slave address 0x60, which the
                // container cannot supply.
                return new ProxSensor(usbLibrary, configService, 0x60);
            });


            // Register configurable initialization
            services.AddSingleton<Initialization>();
        }

        private static void RegisterViewModels(IServiceCollection services)
        {
            // View models are singletons, so each view model keeps its state for the container's
            // lifetime and every consumer sees the same object.
            services.AddSingleton<ProximityTab_ViewModel>();
            services.AddSingleton<DashBoard_ViewModel>();
            services.AddSingleton<Basic_ViewModel>();
            services.AddSingleton<Detector_ViewModel>();
            services.AddSingleton<Emitter_ViewModel>();
            services.AddSingleton<Interrupt_ViewModel>();
            services.AddSingleton<Measurement_ViewModel>();
            services.AddSingleton<Sunlight_ViewModel>();
            services.AddSingleton<Cancellation_ViewModel>();
        }

        private static void RegisterViews(IServiceCollection services)
        {
            // Views are singletons too, so each view is created once and reused on every later
            // resolve.
            services.AddSingleton<ProximityTab_View>();
            services.AddSingleton<DashBoard_View>();
            services.AddSingleton<Basic_View>();
            services.AddSingleton<Detector_View>();
            services.AddSingleton<Emitter_View>();
            services.AddSingleton<Measurement_View>();
            services.AddSingleton<Interrupt_View>();
            services.AddSingleton<Sunlight_View>();
            services.AddSingleton<Cancellation_View>();
        }

        private static void RegisterChartServices(IServiceCollection services)
        {
            services.AddSingleton<IChartConfiguration, VCNL36758ChartConfiguration>();
        }
    }
}
