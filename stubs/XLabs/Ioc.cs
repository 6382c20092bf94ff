// Stand-in for XLabs.Ioc (Resolver, SimpleContainer): where a platform head registers its IDevice.
using System;
using System.Collections.Generic;

namespace XLabs.Ioc
{
    public interface IResolver
    {
        T Resolve<T>() where T : class;
    }

    public static class Resolver
    {
        static IResolver current;

        public static void SetResolver(IResolver resolver) => current = resolver;

        public static T Resolve<T>() where T : class
            => (current ?? throw new InvalidOperationException("No XLabs resolver is set.")).Resolve<T>();
    }

    public class SimpleContainer : IResolver
    {
        readonly Dictionary<Type, object> instances = new Dictionary<Type, object>();

        public SimpleContainer Register<T>(T instance) where T : class
        {
            instances[typeof(T)] = instance;
            return this;
        }

        public IResolver GetResolver() => this;

        // Unregistered: null.
        T IResolver.Resolve<T>() => instances.TryGetValue(typeof(T), out var instance) ? (T)instance : null;
    }
}
