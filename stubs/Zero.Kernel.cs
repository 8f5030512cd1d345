// Stand-in for the Zero engine's kernel (Zero.Core.Kernel): a small working dependency container with modules,
// bindings, singletons, providers, named constants and constructor injection.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zero.Core.Kernel
{
    public interface IKernel
    {
        T Get<T>();
        T New<T>();
        void Configure(params AbstractModule[] modules);
    }

    public interface IWorker
    {
        void Run(Action action, int delay);
    }

    public interface IBindingSyntax
    {
        void InSingletonScope();
    }

    public interface IBindingToSyntax<T>
    {
        IBindingSyntax ToProvider(Func<T> provider);
    }

    /// <summary>Gives access to the kernel; Instance is the one of the newest kernel.</summary>
    public class Container
    {
        readonly IKernel _kernel;

        internal Container(IKernel kernel)
        {
            _kernel = kernel;
            Instance = this;
        }

        public static Container Instance { get; private set; }

        public T Get<T>()
        {
            return _kernel.Get<T>();
        }
    }

    public abstract class AbstractModule
    {
        StandardKernel _kernel;

        protected Container Container => _kernel.Container;

        internal void Load(StandardKernel kernel)
        {
            _kernel = kernel;
            Configure();
        }

        protected virtual void Configure()
        {
        }

        public IBindingToSyntax<T> Bind<T>()
        {
            return new Binding<T>(_kernel, typeof(T));
        }

        public IBindingSyntax Bind<TService, TImpl>()
        {
            var binding = new Binding<TService>(_kernel, typeof(TService));
            binding.ToType(typeof(TImpl));
            return binding;
        }

        public void BindConstant<T>(string name, T value)
        {
            _kernel.Constants[name] = value;
        }

        class Binding<T> : IBindingToSyntax<T>, IBindingSyntax
        {
            readonly StandardKernel _kernel;
            readonly Type _service;

            public Binding(StandardKernel kernel, Type service)
            {
                _kernel = kernel;
                _service = service;
            }

            public void ToType(Type type)
            {
                _kernel.Factories[_service] = () => _kernel.Create(type);
            }

            public IBindingSyntax ToProvider(Func<T> provider)
            {
                _kernel.Factories[_service] = () => provider();
                return this;
            }

            public void InSingletonScope()
            {
                var factory = _kernel.Factories[_service];
                var instance = new Lazy<object>(factory);
                _kernel.Factories[_service] = () => instance.Value;
            }
        }
    }

    public class InlineModule : AbstractModule
    {
        readonly Action<AbstractModule> _configure;

        public InlineModule(Action<AbstractModule> configure)
        {
            _configure = configure;
        }

        protected override void Configure()
        {
            _configure(this);
        }
    }

    /// <summary>
    /// Resolves bound services through their factories; an unbound class is created anew with its widest
    /// public constructor, whose parameters are named constants (by parameter name) or resolved services.
    /// </summary>
    public class StandardKernel : IKernel
    {
        internal readonly Dictionary<Type, Func<object>> Factories = new Dictionary<Type, Func<object>>();
        internal readonly Dictionary<string, object> Constants = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        public StandardKernel()
        {
            Container = new Container(this);
            Factories[typeof(IKernel)] = () => this;
        }

        internal Container Container { get; }

        public T Get<T>()
        {
            return (T)Resolve(typeof(T));
        }

        public T New<T>()
        {
            return (T)Create(typeof(T));
        }

        public void Configure(params AbstractModule[] modules)
        {
            foreach (var module in modules)
                module.Load(this);
        }

        object Resolve(Type type)
        {
            return Factories.TryGetValue(type, out var factory) ? factory() : Create(type);
        }

        internal object Create(Type type)
        {
            if (type.IsAbstract)
                throw new InvalidOperationException("No binding for " + type);
            var ctor = type.GetConstructors().OrderByDescending(c => c.GetParameters().Length).First();
            var args = ctor.GetParameters()
                .Select(p => Constants.TryGetValue(p.Name, out var constant) ? constant : Resolve(p.ParameterType))
                .ToArray();
            return ctor.Invoke(args);
        }
    }
}
