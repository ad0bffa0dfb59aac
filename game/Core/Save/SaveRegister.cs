/*
 * Keeps save data as a tree of registers held in memory. A root register stores boxed values by
 * index and owns child registers, made singly from a register definition or as a group from a
 * container definition. Code that owns some data subscribes callbacks on a register. Save or Load
 * then visits each child in creation order, hands the child to those callbacks so they can write
 * or read its values, and then runs the same pass inside that child. Each child keeps its own
 * callback lists, so a callback can subscribe on the child it receives to reach the next level
 * down.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElleLia.Core.Save.Data;

namespace ElleLia.Core.Save.Logic
{
	/// <summary>
	/// This side is handed to save callbacks. It writes values and creates children, and the
	/// callbacks subscribed through it run on the next Save of this register.
	/// </summary>
	public interface ISaveRegisterController
	{
		/// <summary>
		/// With p_throwError, a value of another type already at the index throws instead of being
		/// replaced.
		/// </summary>
		void SetValue<T>(uint p_index, T p_value, bool p_throwError = false);
		/// <summary>
		/// The returned id is the only key for that child's save and load callbacks. Guid.NewGuid
		/// gives a new id on each call, so the same definition can back many children.
		/// </summary>
		Guid CreateRuntimeRegister(RegisterDefinitionSO p_definition);
		void SubscribeRuntimeRegisterSaveCallback(Guid p_registerId, Action<ISaveRegisterController> p_callback);
		void CreateRuntimeContainer(SaveContainerDefinitionSO p_definition);
		void SubscribeContainerSaveCallback(Action<ISaveRegisterController, int, RegisterDefinitionSO> p_callback);
		/// <summary>
		/// Load callbacks stay subscribed after this call, and values already stored at an index
		/// are kept.
		/// </summary>
		void RemoveAllRuntimeElements();
	}

	/// <summary>
	/// This side is handed to load callbacks. It reads values and subscribes callbacks that will
	/// run on this register's children during its next Load.
	/// </summary>
	public interface ILoadRegisterController
	{
		/// <summary>
		/// This is null for a register made without a definition, such as a root built with the
		/// constructor's default argument.
		/// </summary>
		RegisterDefinitionSO Definition { get; }
		/// <summary>
		/// A missing value gives the type's default, unless p_throwError asks for an exception.
		/// </summary>
		T GetValue<T>(uint p_index, bool p_throwError = false);
		void SubscribeRuntimeRegisterLoadCallback(Guid p_registerId, Action<ILoadRegisterController> p_callback);
		/// <summary>
		/// This overload runs for every runtime child on the next Load, after that child's own id
		/// callbacks.
		/// </summary>
		void SubscribeRuntimeRegisterLoadCallback(Action<ILoadRegisterController> p_callback);
		void SubscribeContainerLoadCallback(Action<ILoadRegisterController, int, RegisterDefinitionSO> p_callback);
		void SubscribePostLoadedCallback(Action p_callback);
	}

	/// <summary>
	/// The game's save register, kept in memory: values by index, runtime registers by Guid with
	/// their definitions, and runtime containers with a register per definition. Callbacks are
	/// subscribed for one pass: Save runs the save callbacks; Load runs the container callbacks,
	/// then the runtime-register callbacks, then the post-loaded ones, each child register in turn
	/// right after its callbacks.
	/// </summary>
	public class SaveRegister : ISaveRegisterController, ILoadRegisterController
	{
		/// <summary>
		/// An index holds a value of any type. With the check flag off, SetValue replaces whatever
		/// is already stored there.
		/// </summary>
		private readonly Dictionary<uint, object> _values = new();
		private readonly List<(Guid Id, SaveRegister Register)> _runtimeRegisters = new();
		/// <summary>
		/// Each array holds one register per entry of the container definition, in its order. The
		/// array position is the int given to container callbacks.
		/// </summary>
		private readonly List<SaveRegister[]> _runtimeContainers = new();

		/// <summary>
		/// There is one combined delegate per child id, so every subscriber to that id runs.
		/// </summary>
		private readonly Dictionary<Guid, Action<ISaveRegisterController>> _runtimeSaveCallbacks = new();
		private readonly List<Action<ISaveRegisterController, int, RegisterDefinitionSO>> _containerSaveCallbacks = new();
		private readonly Dictionary<Guid, Action<ILoadRegisterController>> _runtimeLoadCallbacks = new();
		private readonly List<Action<ILoadRegisterController>> _anyRuntimeLoadCallbacks = new();
		private readonly List<Action<ILoadRegisterController, int, RegisterDefinitionSO>> _containerLoadCallbacks = new();
		private readonly List<Action> _postLoadedCallbacks = new();

		public SaveRegister(RegisterDefinitionSO p_definition = null) => Definition = p_definition;

		public RegisterDefinitionSO Definition { get; }

		public void SetValue<T>(uint p_index, T p_value, bool p_throwError = false)
		{
			// A stored null counts as empty. For example, if index 3 holds an int,
			// SetValue<string>(3, "a", true) throws, but SetValue<object>(3, "a", true) passes,
			// because an int is an object.
			if (p_throwError && _values.TryGetValue(p_index, out object held) && held != null && held is not T)
				throw new InvalidOperationException($"Index {p_index} already holds a {held.GetType().Name}.");
			_values[p_index] = p_value;
		}

		public T GetValue<T>(uint p_index, bool p_throwError = false)
		{
			// This is a type test, not a conversion. An int stored at the index and read with
			// GetValue<long> fails the test and gives 0, or throws with the flag set. A stored
			// null also fails the test.
			if (_values.TryGetValue(p_index, out object value) && value is T typed)
				return typed;
			if (p_throwError)
				throw new KeyNotFoundException($"No {typeof(T).Name} value at index {p_index}.");
			return default;
		}

		public Guid CreateRuntimeRegister(RegisterDefinitionSO p_definition)
		{
			var id = Guid.NewGuid();
			_runtimeRegisters.Add((id, new SaveRegister(p_definition)));
			return id;
		}

		/// <summary>
		/// A null definition throws here. A null entry in Registers gives a child register that has
		/// no definition.
		/// </summary>
		public void CreateRuntimeContainer(SaveContainerDefinitionSO p_definition) =>
			_runtimeContainers.Add(p_definition.Registers.Select(x => new SaveRegister(x)).ToArray());

		public void RemoveAllRuntimeElements()
		{
			_runtimeRegisters.Clear();
			_runtimeContainers.Clear();
			_runtimeSaveCallbacks.Clear();
			_containerSaveCallbacks.Clear();
		}

		public void SubscribeRuntimeRegisterSaveCallback(Guid p_registerId, Action<ISaveRegisterController> p_callback) =>
			_runtimeSaveCallbacks[p_registerId] = (Action<ISaveRegisterController>)Delegate.Combine(_runtimeSaveCallbacks.GetValueOrDefault(p_registerId), p_callback);

		public void SubscribeContainerSaveCallback(Action<ISaveRegisterController, int, RegisterDefinitionSO> p_callback) => _containerSaveCallbacks.Add(p_callback);

		public void SubscribeRuntimeRegisterLoadCallback(Guid p_registerId, Action<ILoadRegisterController> p_callback) =>
			_runtimeLoadCallbacks[p_registerId] = (Action<ILoadRegisterController>)Delegate.Combine(_runtimeLoadCallbacks.GetValueOrDefault(p_registerId), p_callback);

		public void SubscribeRuntimeRegisterLoadCallback(Action<ILoadRegisterController> p_callback) => _anyRuntimeLoadCallbacks.Add(p_callback);

		public void SubscribeContainerLoadCallback(Action<ILoadRegisterController, int, RegisterDefinitionSO> p_callback) => _containerLoadCallbacks.Add(p_callback);

		public void SubscribePostLoadedCallback(Action p_callback) => _postLoadedCallbacks.Add(p_callback);

		public void Save()
		{
			// The list is copied and cleared before any callback runs. A callback that subscribes
			// again therefore waits for the next Save. Every container register gets the same
			// copied callbacks.
			var containerCallbacks = _containerSaveCallbacks.ToArray();
			_containerSaveCallbacks.Clear();
			// ToArray lets callbacks create containers during the loop. A container created that
			// way is not visited until the next Save.
			foreach (SaveRegister[] container in _runtimeContainers.ToArray())
			{
				for (int i = 0; i < container.Length; i++)
				{
					foreach (var callback in containerCallbacks)
						callback(container[i], i, container[i].Definition);
					// The child's pass runs right after its callbacks, so callbacks that those
					// callbacks subscribed on the child run in this same Save.
					container[i].Save();
				}
			}

			foreach ((Guid id, SaveRegister register) in _runtimeRegisters.ToArray())
			{
				// Remove takes the callback out as it runs. A child with no callback is still
				// saved recursively.
				if (_runtimeSaveCallbacks.Remove(id, out var callback))
					callback(register);
				register.Save();
			}
		}

		public void Load()
		{
			var containerCallbacks = _containerLoadCallbacks.ToArray();
			_containerLoadCallbacks.Clear();
			foreach (SaveRegister[] container in _runtimeContainers)
			{
				for (int i = 0; i < container.Length; i++)
				{
					foreach (var callback in containerCallbacks)
						callback(container[i], i, container[i].Definition);
					container[i].Load();
				}
			}

			var anyCallbacks = _anyRuntimeLoadCallbacks.ToArray();
			_anyRuntimeLoadCallbacks.Clear();
			foreach ((Guid id, SaveRegister register) in _runtimeRegisters)
			{
				// For each child, the callbacks for its id run before the ones subscribed for any
				// child.
				if (_runtimeLoadCallbacks.Remove(id, out var callback))
					callback(register);
				foreach (var anyCallback in anyCallbacks)
					anyCallback(register);
				register.Load();
			}

			// These run last. By then every child, and every child of a child, has returned from
			// its own Load, including that child's post-loaded callbacks.
			var postLoaded = _postLoadedCallbacks.ToArray();
			_postLoadedCallbacks.Clear();
			foreach (Action callback in postLoaded)
				callback();
		}
	}
}
