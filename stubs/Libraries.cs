// Stand-in for Wwise (AK.Wwise.Event, AkCurveInterpolation), Odin (Sirenix.OdinInspector,
// Sirenix.Serialization, Sirenix.Utilities) and Zenject (ScriptableObjectInstaller, DiContainer, ITickable).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public enum AkCurveInterpolation
{
    AkCurveInterpolation_Linear = 4
}

namespace AK.Wwise
{
    /// <summary>
    /// Keeps the objects it plays on, so a run can see and count the sound.
    /// </summary>
    public class Event
    {
        private readonly List<GameObject> _playingOn = new();

        public string Name { get; set; } = string.Empty;
        public int PostCount { get; private set; }

        public bool IsPlayingOn(GameObject p_gameObject) => _playingOn.Contains(p_gameObject);

        /// <summary>
        /// This stub plays nothing and returns the running post count, whereas Wwise starts the
        /// event and returns its playing ID.
        /// </summary>
        public uint Post(GameObject p_gameObject)
        {
            PostCount++;
            _playingOn.Add(p_gameObject);
            return (uint)PostCount;
        }

        /// <summary>
        /// This stub ignores the transition duration and the curve and drops the object at once,
        /// whereas Wwise fades the event out over that duration.
        /// </summary>
        public void Stop(GameObject p_gameObject, int p_transitionDuration = 0, AkCurveInterpolation p_curveInterpolation = AkCurveInterpolation.AkCurveInterpolation_Linear) =>
            _playingOn.RemoveAll(x => x == p_gameObject);
    }
}

namespace Sirenix.OdinInspector
{
    /// <summary>
    /// This stub has an empty body, so nothing goes through Odin serialization, unlike Odin's
    /// class.
    /// </summary>
    public class SerializedScriptableObject : ScriptableObject
    {
    }

    public abstract class PropertyGroupAttribute : Attribute
    {
        protected PropertyGroupAttribute(string p_groupId) => GroupID = p_groupId;

        public string GroupID { get; }
    }
}

namespace Sirenix.Serialization
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class OdinSerializeAttribute : Attribute { }
}

namespace Sirenix.Utilities
{
    public static class TypeExtensions
    {
        /// <summary>
        /// The namespace-qualified name, with nested types joined by a dot.
        /// </summary>
        public static string GetNiceName(this Type p_type) => p_type.FullName?.Replace('+', '.') ?? p_type.Name;
    }
}

namespace Zenject
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class InjectAttribute : Attribute { }

    public interface ITickable
    {
        void Tick();
    }

    public abstract class ScriptableObjectInstaller : ScriptableObject
    {
        [Inject] private DiContainer _container;

        protected DiContainer Container => _container;

        public abstract void InstallBindings();
    }

    /// <summary>
    /// A small container: each bound class is built through its constructor, each parameter from
    /// a WithArguments value of its type or from a bound contract; AsSingle shares one instance
    /// per class; ResolveRoots builds the NonLazy bindings.
    /// </summary>
    public class DiContainer
    {
        private readonly Dictionary<Type, Binding> _bindings = new();
        private readonly Dictionary<Type, object> _singles = new();

        public DiContainer() => BindInstance(this);

        public IEnumerable<Type> AllContracts => _bindings.Keys;

        public ConcreteBinder<TContract> Bind<TContract>()
        {
            var binding = new Binding { Concrete = typeof(TContract) };
            // Binding a contract again replaces its binding in this stub, whereas Zenject keeps
            // every binding.
            _bindings[typeof(TContract)] = binding;
            return new ConcreteBinder<TContract>(binding);
        }

        public void BindInstance<TContract>(TContract p_instance) =>
            _bindings[typeof(TContract)] = new Binding { Instance = p_instance, Concrete = p_instance.GetType() };

        public T Resolve<T>() => (T)Resolve(typeof(T));

        public T TryResolve<T>() where T : class => _bindings.ContainsKey(typeof(T)) ? Resolve<T>() : null;

        public object Resolve(Type p_contract)
        {
            if (!_bindings.TryGetValue(p_contract, out Binding binding))
                throw new InvalidOperationException($"Unable to resolve '{p_contract.Name}': nothing is bound to it.");
            if (binding.Instance != null)
                return binding.Instance;
            if (binding.Single && _singles.TryGetValue(binding.Concrete, out object single))
                return binding.Instance = single;

            object created = Instantiate(binding);
            if (binding.Single)
                _singles[binding.Concrete] = binding.Instance = created;
            return created;
        }

        public void ResolveRoots()
        {
            foreach (KeyValuePair<Type, Binding> pair in _bindings.Where(x => x.Value.NonLazy).ToArray())
                Resolve(pair.Key);
        }

        /// <summary>
        /// Fills the [Inject] fields of an existing object from the bound contracts.
        /// </summary>
        public void Inject(object p_target)
        {
            for (Type type = p_target.GetType(); type != null; type = type.BaseType)
            {
                // This stub fills only fields, whereas Zenject also injects [Inject] properties
                // and methods.
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                             .Where(x => x.IsDefined(typeof(InjectAttribute))))
                    field.SetValue(p_target, Resolve(field.FieldType));
            }
        }

        private object Instantiate(Binding p_binding)
        {
            ConstructorInfo constructor = p_binding.Concrete.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .OrderByDescending(x => x.GetParameters().Length).First();
            object[] arguments = constructor.GetParameters()
                .Select(parameter => p_binding.Arguments.FirstOrDefault(parameter.ParameterType.IsInstanceOfType) ?? Resolve(parameter.ParameterType))
                .ToArray();
            return constructor.Invoke(arguments);
        }

        internal class Binding
        {
            public Type Concrete;
            public object Instance;
            public object[] Arguments = Array.Empty<object>();
            public bool Single;
            public bool NonLazy;
        }
    }

    public class ConcreteBinder<TContract>
    {
        private readonly DiContainer.Binding _binding;

        internal ConcreteBinder(DiContainer.Binding p_binding) => _binding = p_binding;

        public ConcreteBinder<TContract> To<TConcrete>() where TConcrete : TContract
        {
            _binding.Concrete = typeof(TConcrete);
            return this;
        }

        public ConcreteBinder<TContract> AsSingle()
        {
            _binding.Single = true;
            return this;
        }

        public ConcreteBinder<TContract> WithArguments(params object[] p_arguments)
        {
            _binding.Arguments = p_arguments;
            return this;
        }

        public void NonLazy() => _binding.NonLazy = true;
    }
}
