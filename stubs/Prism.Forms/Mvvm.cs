// Stand-in for Prism.Forms (BindableBase, ViewModelLocator): written from the app's calls; not the real package.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using Prism.Ioc;
using Prism.Navigation;
using Unity.Resolution;
using Xamarin.Forms;

namespace Prism.Mvvm
{
    public abstract class BindableBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(storage, value))
            {
                return false;
            }
            storage = value;
            RaisePropertyChanged(propertyName);
            return true;
        }

        protected void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
        }

        protected virtual void OnPropertyChanged(PropertyChangedEventArgs args)
        {
            PropertyChanged?.Invoke(this, args);
        }
    }

    public static class ViewModelLocator
    {
        public static readonly BindableProperty AutowireViewModelProperty = BindableProperty.CreateAttached(
            "AutowireViewModel", typeof(bool?), typeof(ViewModelLocator), null,
            propertyChanged: (bindable, oldValue, newValue) =>
            {
                if ((bool?)newValue == true && bindable is Page page)
                {
                    Autowire(page);
                }
            });

        // Marks pages that already got their view model, so XAML and navigation don't create a second one.
        static readonly BindableProperty WiredProperty = BindableProperty.CreateAttached(
            "Wired", typeof(bool), typeof(ViewModelLocator), false);

        public static bool? GetAutowireViewModel(BindableObject bindable) => (bool?)bindable.GetValue(AutowireViewModelProperty);

        public static void SetAutowireViewModel(BindableObject bindable, bool? value) => bindable.SetValue(AutowireViewModelProperty, value);

        /// <summary>
        /// Gives the page its view model: the one registered with it for navigation, else Views.XPage -> ViewModels.XPageViewModel
        /// in the page's assembly. The view model gets a navigation service bound to this page.
        /// </summary>
        internal static void Autowire(Page page)
        {
            var registry = UnityContainerExtension.Current;
            if (registry == null || GetAutowireViewModel(page) == false || (bool)page.GetValue(WiredProperty))
            {
                return;
            }
            var viewType = page.GetType();
            var vmType = registry.ViewModelFor(viewType) ?? ByConvention(viewType);
            if (vmType == null)
            {
                return;
            }
            page.SetValue(WiredProperty, true);
            var navigation = new PageNavigationService(registry, registry.App, page);
            page.BindingContext = registry.Resolve(vmType, new DependencyOverride<INavigationService>(navigation));
        }

        static Type ByConvention(Type viewType)
        {
            var name = viewType.Name + (viewType.Name.EndsWith("View") ? "Model" : "ViewModel");
            var ns = viewType.Namespace?.Replace(".Views", ".ViewModels");
            // The app keeps some view models in folders whose namespace doesn't mirror the view's; fall back to the simple name.
            return viewType.Assembly.GetType(ns + "." + name)
                ?? viewType.Assembly.GetTypes().FirstOrDefault(t => t.Name == name && !t.IsAbstract);
        }
    }
}
