// Stand-in for MvvmCross's IoC (not served here), written from GalmeLio's callers:
// Mvx.IoCProvider with constructor injection, types constructed per call and lazy singletons.
using System;
using System.Collections.Generic;
using System.Linq;
using MvvmCross.IoC;

namespace MvvmCross
{
    public static class Mvx
    {
        public static IMvxIoCProvider IoCProvider { get; set; } = new MvxIoCProvider();

        public static void LazyConstructAndRegisterSingleton<TInterface, TType>()
            where TInterface : class where TType : class, TInterface =>
            IoCProvider.LazyConstructAndRegisterSingleton<TInterface, TType>();

        public static T Resolve<T>() where T : class => IoCProvider.Resolve<T>();
    }
}

namespace MvvmCross.IoC
{
    public interface IMvxIoCProvider
    {
        T Resolve<T>() where T : class;
        object Resolve(Type type);
        bool CanResolve<T>() where T : class;
        bool CanResolve(Type type);
        void RegisterType<TInterface, TType>() where TInterface : class where TType : class, TInterface;
        void RegisterSingleton<TInterface>(TInterface instance) where TInterface : class;
        void RegisterSingleton<TInterface>(Func<TInterface> factory) where TInterface : class;
        void LazyConstructAndRegisterSingleton<TInterface, TType>() where TInterface : class where TType : class, TInterface;
        T IoCConstruct<T>() where T : class;
        object IoCConstruct(Type type);
    }

    public class MvxIoCProvider : IMvxIoCProvider
    {
        readonly Dictionary<Type, Func<object>> factories = new Dictionary<Type, Func<object>>();

        public T Resolve<T>() where T : class => (T)Resolve(typeof(T));

        public object Resolve(Type type)
        {
            Func<object> factory;
            lock (factories)
                factories.TryGetValue(type, out factory);
            if (factory != null)
                return factory();
            // An unregistered interface or abstract type throws InvalidOperationException in this
            // stub, where MvvmCross's own Resolve throws its MvxIoCResolveException.
            if (type.IsInterface || type.IsAbstract)
                throw new InvalidOperationException($"No registration for {type.FullName}");
            return IoCConstruct(type);
        }

        public bool CanResolve<T>() where T : class => CanResolve(typeof(T));

        public bool CanResolve(Type type)
        {
            lock (factories)
                return factories.ContainsKey(type);
        }

        void Register(Type type, Func<object> factory)
        {
            lock (factories)
                factories[type] = factory;
        }

        public void RegisterType<TInterface, TType>() where TInterface : class where TType : class, TInterface =>
            Register(typeof(TInterface), () => IoCConstruct(typeof(TType)));

        public void RegisterSingleton<TInterface>(TInterface instance) where TInterface : class =>
            Register(typeof(TInterface), () => instance);

        public void RegisterSingleton<TInterface>(Func<TInterface> factory) where TInterface : class
        {
            var lazy = new Lazy<TInterface>(factory);
            Register(typeof(TInterface), () => lazy.Value);
        }

        public void LazyConstructAndRegisterSingleton<TInterface, TType>() where TInterface : class where TType : class, TInterface =>
            RegisterSingleton<TInterface>(() => (TType)IoCConstruct(typeof(TType)));

        public T IoCConstruct<T>() where T : class => (T)IoCConstruct(typeof(T));

        /// <summary>Builds the type through its public constructor with the most parameters, resolving each.</summary>
        public object IoCConstruct(Type type)
        {
            var constructor = type.GetConstructors().OrderByDescending(c => c.GetParameters().Length).First();
            var arguments = constructor.GetParameters()
                .Select(p => p.HasDefaultValue && !CanResolve(p.ParameterType) ? p.DefaultValue : Resolve(p.ParameterType))
                .ToArray();
            return constructor.Invoke(arguments);
        }
    }
}
