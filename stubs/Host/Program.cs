// Stands in for the host program: loads the product module through ProductRegistration and shows
// its dashboard, its proximity tab and the sub view that the tab navigates to.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.DependencyInjection;
using VCNL36758;
using VCNL36758.Proximity.TabControl;
using VCNL36758.Shell.DashBoard;
using Xplorer.Demo.Core.I2C.Device;
using Xplorer.Demo.Core.Messages;
using Xplorer.Demo.Core.Navigation;
using Xplorer.Demo.Core.Services;
using Xplorer.Demo.Core.Usb.Abstractions;
using Xplorer.Demo.UI.Charting;

namespace Host;

public static class Program
{
    [STAThread]
    public static void Main()
    {
        var services = new ServiceCollection();
        services.AddSingleton<IMessenger>(WeakReferenceMessenger.Default);
        services.AddSingleton<IUsbLibrary>(new SimulatedI2CBridge(0x60));
        services.AddSingleton<SensorControlService>();
        services.AddSingleton<ChartViewModel>();
        services.AddSingleton<INavigationService, NavigationService>();
        new ProductRegistration().RegisterProductServices(services);
        var provider = services.BuildServiceProvider();

        var app = new Application();
        var dashboard = provider.GetRequiredService<DashBoard_View>();
        dashboard.DataContext = provider.GetRequiredService<DashBoard_ViewModel>();
        var tab = provider.GetRequiredService<ProximityTab_View>();
        tab.DataContext = provider.GetRequiredService<ProximityTab_ViewModel>();
        var subView = new ContentControl { DataContext = provider.GetRequiredService<INavigationService>() };
        subView.SetBinding(ContentControl.ContentProperty, new Binding(nameof(NavigationService.CurrentSubView)));

        provider.GetRequiredService<IMessenger>().Send(new DeviceConnectionChanged(true));
        _ = provider.GetRequiredService<SensorControlService>().ManualInitial();

        var window = new Window
        {
            Title = "VCNL36758",
            Content = new ScrollViewer { Content = new StackPanel { Children = { dashboard, tab, subView } } },
        };
        app.Run(window);
    }
}
