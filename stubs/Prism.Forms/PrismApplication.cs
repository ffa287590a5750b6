// Stand-in for Prism.Unity.Forms (PrismApplication): written from the app's calls; not the real package.
using Prism.Events;
using Prism.Ioc;
using Prism.Navigation;
using Prism.Services;
using Unity;
using Xamarin.Forms;

namespace Prism.Unity
{
    public abstract class PrismApplication : Application
    {
        protected PrismApplication(IPlatformInitializer initializer = null)
        {
            var registry = new UnityContainerExtension { App = this };
            UnityContainerExtension.Current = registry;
            Container = registry;
            var container = registry.Container;
            container.RegisterInstance<IContainerProvider>(registry);
            container.RegisterInstance<IContainerRegistry>(registry);
            container.RegisterSingleton<IEventAggregator, EventAggregator>();
            container.RegisterInstance<IPageDialogService>(new PageDialogService());
            // Without a page this service acts on whatever is shown; view models get one bound to their page instead.
            NavigationService = new PageNavigationService(registry, this, null);
            container.RegisterFactory<INavigationService>(c => new PageNavigationService(registry, this, null));

            initializer?.RegisterTypes(registry);
            RegisterTypes(registry);
            OnInitialized();
        }

        public IContainerProvider Container { get; }

        protected INavigationService NavigationService { get; }

        protected abstract void RegisterTypes(IContainerRegistry containerRegistry);

        protected abstract void OnInitialized();
    }
}

namespace Prism.Behaviors
{
    // Only imported by the app (AddPicturePreviewTemplateCell.xaml.cs); a namespace needs one type to exist.
    internal static class NamespaceMarker
    {
    }
}
