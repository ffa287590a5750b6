// Stand-in for Prism.Forms / Prism.Unity.Forms (container): written from the app's calls; not the real package.
using System;
using System.Collections.Generic;
using Unity;
using Unity.Resolution;
using Xamarin.Forms;

namespace Prism
{
    public interface IPlatformInitializer
    {
        void RegisterTypes(Prism.Ioc.IContainerRegistry containerRegistry);
    }
}

namespace Prism.Ioc
{
    public interface IContainerProvider
    {
        T Resolve<T>();
        object Resolve(Type type);
    }

    public interface IContainerRegistry
    {
        void RegisterForNavigation<TView>(string name = null) where TView : Page;
        void RegisterForNavigation<TView, TViewModel>(string name = null) where TView : Page;
        void Register<TFrom, TTo>() where TTo : TFrom;
        void Register<T>();
        void RegisterSingleton<TFrom, TTo>() where TTo : TFrom;
        void RegisterSingleton<T>();
        void RegisterInstance<T>(T instance);
    }

    /// <summary>
    /// The one object behind both interfaces: the Unity container plus the page names registered for navigation.
    /// </summary>
    internal class UnityContainerExtension : IContainerProvider, IContainerRegistry
    {
        // ViewModelLocator's XAML callback runs inside page constructors and has no other way to reach the container.
        internal static UnityContainerExtension Current;

        internal Application App;

        internal readonly IUnityContainer Container = new UnityContainer();
        readonly Dictionary<string, Type> _views = new Dictionary<string, Type>();
        readonly Dictionary<Type, Type> _viewModels = new Dictionary<Type, Type>();

        public T Resolve<T>() => Container.Resolve<T>();

        public object Resolve(Type type) => Container.Resolve(type);

        internal object Resolve(Type type, params ResolverOverride[] overrides) => Container.Resolve(type, overrides);

        public void RegisterForNavigation<TView>(string name = null) where TView : Page
        {
            _views[name ?? typeof(TView).Name] = typeof(TView);
        }

        public void RegisterForNavigation<TView, TViewModel>(string name = null) where TView : Page
        {
            RegisterForNavigation<TView>(name);
            _viewModels[typeof(TView)] = typeof(TViewModel);
        }

        public void Register<TFrom, TTo>() where TTo : TFrom => Container.RegisterType<TFrom, TTo>();

        public void Register<T>() => Container.RegisterType<T>();

        public void RegisterSingleton<TFrom, TTo>() where TTo : TFrom => Container.RegisterSingleton<TFrom, TTo>();

        public void RegisterSingleton<T>() => Container.RegisterSingleton<T>();

        public void RegisterInstance<T>(T instance) => Container.RegisterInstance(instance);

        internal Type ViewFor(string name)
        {
            if (_views.TryGetValue(name, out var type))
            {
                return type;
            }
            // Prism apps register NavigationPage themselves; accept it unregistered so a forgotten line doesn't break every deep link.
            return name == nameof(NavigationPage) ? typeof(NavigationPage) : null;
        }

        internal Type ViewModelFor(Type viewType) => _viewModels.TryGetValue(viewType, out var vm) ? vm : null;

        internal string NameOf(Type viewType)
        {
            foreach (var pair in _views)
            {
                if (pair.Value == viewType)
                {
                    return pair.Key;
                }
            }
            return viewType.Name;
        }
    }
}
