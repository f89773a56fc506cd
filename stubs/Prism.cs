// Stand-in for Prism: the application base and its container, whose work Unity does.
using Prism.Ioc;
using Unity;
using Xamarin.Forms;

namespace Prism
{
    public interface IPlatformInitializer
    {
        void RegisterTypes(IContainerRegistry containerRegistry);
    }
}

namespace Prism.Ioc
{
    public interface IContainerRegistry
    {
        void RegisterSingleton<TFrom, TTo>() where TTo : TFrom;
    }

    public interface IContainerProvider
    {
        T Resolve<T>();
    }
}

namespace Prism.Unity
{
    public abstract class PrismApplication : Application
    {
        protected PrismApplication(IPlatformInitializer initializer)
        {
            // Unlike Prism, which also registers its own navigation and other services, this
            // container holds only what the initializer and App register.
            var conteiner = new Conteiner();
            Container = conteiner;
            initializer.RegisterTypes(conteiner);
            RegisterTypes(conteiner);
            OnInitialized();
        }

        public IContainerProvider Container { get; }

        protected abstract void RegisterTypes(IContainerRegistry containerRegistry);
        protected abstract void OnInitialized();

        private class Conteiner : IContainerRegistry, IContainerProvider
        {
            private readonly IUnityContainer unity = new UnityContainer();

            public void RegisterSingleton<TFrom, TTo>() where TTo : TFrom => unity.RegisterSingleton<TFrom, TTo>();
            public T Resolve<T>() => unity.Resolve<T>();
        }
    }
}
