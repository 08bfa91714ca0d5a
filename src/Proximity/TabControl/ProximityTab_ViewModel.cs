/*
 * Tab view model for the proximity pages: it keeps a table from each ProxSubView value to its page
 * view model type and asks the navigation service to show that type. Navigation sets
 * CurrentSubView, and the change handler for that property refreshes seven Is...Selected flags so
 * the tab buttons can show which page is active. The constructor opens the Basic page.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using System;
using System.Collections.Generic;
using System.Reflection;
using Xplorer.Demo.Core.Navigation;

namespace VCNL36758.Proximity.TabControl
{

    public partial class ProximityTab_ViewModel : ObservableObject
    {
        private readonly INavigationService _navigationService;

        // 매핑 테이블
        private readonly Dictionary<ProxSubView, Type> _subViewTypes;

        [ObservableProperty]
        private ProxSubView currentSubView;

        public ProximityTab_ViewModel(INavigationService navigationService)
        {
            _navigationService = navigationService;
            _subViewTypes = new Dictionary<ProxSubView, Type>
            {
                { ProxSubView.Basic, typeof(Basic.Basic_ViewModel) },
                { ProxSubView.Detector, typeof(Detector.Detector_ViewModel) },
                { ProxSubView.Emitter, typeof(Emitter.Emitter_ViewModel) },
                { ProxSubView.Measurement, typeof(Measurement.Measurement_ViewModel) },
                { ProxSubView.Interrupt,typeof(Interrupt.Interrupt_ViewModel) },
                { ProxSubView.Sunlight, typeof(Sunlight.Sunlight_ViewModel) },
                { ProxSubView.Cancellation, typeof(Cancellation.Cancellation_ViewModel) },
            };

            // Passing the enum value picks the private overload directly; because CurrentSubView
            // is set first, the assignment inside that overload changes nothing.
            CurrentSubView = ProxSubView.Basic;
            NavigateToSubView(ProxSubView.Basic);
        }

        [RelayCommand]
        private void NavigateToSubView(object parameter)
        {
            // The parse of a command tag is case-sensitive: "Sunlight" works, while "sunlight" or
            // a non-string parameter does nothing. A number such as "99" parses but then fails the
            // table lookup.
            if (parameter is string tag && Enum.TryParse(tag, out ProxSubView view))
            {
                NavigateToSubView(view);
            }
        }

        private void NavigateToSubView(ProxSubView subView)
        {
            if (_subViewTypes.TryGetValue(subView, out Type? viewModelType))
            {
                CurrentSubView = subView;

                // The target type is known only at run time, so the parameterless generic
                // NavigateSubTo is found by reflection and closed over that type.
                var method = typeof(INavigationService)
                    .GetMethod(nameof(INavigationService.NavigateSubTo), Type.EmptyTypes)!
                    .MakeGenericMethod(viewModelType);

                method.Invoke(_navigationService, null);
            }
        }


        public bool IsBasicSelected => CurrentSubView == ProxSubView.Basic;
        public bool IsDetectorSelected => CurrentSubView == ProxSubView.Detector;
        public bool IsEmitterSelected => CurrentSubView == ProxSubView.Emitter;
        public bool IsMeasurementSelected => CurrentSubView == ProxSubView.Measurement;
        public bool IsInterruptSelected => CurrentSubView == ProxSubView.Interrupt;
        public bool IsSunlightSelected => CurrentSubView == ProxSubView.Sunlight;
        public bool IsCancellationSelected => CurrentSubView == ProxSubView.Cancellation;

        partial void OnCurrentSubViewChanged(ProxSubView value)
        {
            // Every flag is raised here because the computed properties have no setters of their
            // own to signal a change.
            OnPropertyChanged(nameof(IsBasicSelected));
            OnPropertyChanged(nameof(IsDetectorSelected));
            OnPropertyChanged(nameof(IsEmitterSelected));
            OnPropertyChanged(nameof(IsMeasurementSelected));
            OnPropertyChanged(nameof(IsInterruptSelected));
            OnPropertyChanged(nameof(IsSunlightSelected));
            OnPropertyChanged(nameof(IsCancellationSelected));
        }
    }

}
