// Stands in for the host program's navigation, which creates the product's views.
using System.Windows;
using CommunityToolkit.Mvvm.ComponentModel;
using Microsoft.Extensions.DependencyInjection;
using Xplorer.Demo.Core.Navigation;

namespace Host;

public class NavigationService : ObservableObject, INavigationService
{
    private readonly IServiceProvider _services;
    private object? _currentSubView;

    public NavigationService(IServiceProvider services)
    {
        _services = services;
    }

    public object? CurrentSubView
    {
        get => _currentSubView;
        private set => SetProperty(ref _currentSubView, value);
    }

    /// <summary>
    /// Shows the view registered under the view model's name with _View for _ViewModel.
    /// </summary>
    public void NavigateSubTo<TViewModel>() where TViewModel : class
    {
        var viewModelType = typeof(TViewModel);
        var viewType = viewModelType.Assembly.GetType(viewModelType.FullName!.Replace("_ViewModel", "_View"), true)!;
        var view = (FrameworkElement)_services.GetRequiredService(viewType);
        view.DataContext = _services.GetRequiredService<TViewModel>();
        CurrentSubView = view;
    }
}
