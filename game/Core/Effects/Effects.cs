/*
 * Effect data and the scene manager that records effects per container. An effect asset carries a
 * definition, parameters and conditions; conditions and parameters can be copied, and those that
 * are modifiable scale their one value by a factor. EffectsSceneManager stores each added effect
 * under its target container and raises OnEffectAdded after storing it, so handlers already see it
 * through GetEffects and HasEffect.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using ElleLia.Core.Effects.Data;
using UnityEngine;

namespace ElleLia.Core.Effects.Data
{
	[CreateAssetMenu(menuName = "Definitions/Effects/Effect Definition")]
	public class EffectDefinitionSO : ScriptableObject
	{
	}

	public interface ICondition
	{
		/// <summary>
		/// Returns a new condition, so modifying the copy leaves the asset's condition unchanged.
		/// </summary>
		ICondition Copy();
	}

	public interface IConditionModifiable
	{
		/// <summary>
		/// Scales the condition by the factor.
		/// </summary>
		void Modify(float p_modifier);
	}

	public interface IEffectParameters
	{
		IEffectParameters Copy();
	}

	public interface IEffectParametersModifiable
	{
		void Modify(float p_modifier);
	}

	/// <summary>
	/// An effect with the conditions under which it lasts and the parameters it applies.
	/// </summary>
	[Serializable]
	public class EffectWithParameters
	{
		[SerializeField] private EffectDefinitionSO _definition;
		[SerializeField] private IEffectParameters _parameters;
		/// <summary>
		/// Empty by default, so it is not null unless SetConditions is given null.
		/// </summary>
		[SerializeField] private ICondition[] _conditions = Array.Empty<ICondition>();

		public EffectWithParameters(EffectDefinitionSO p_definition) => _definition = p_definition;

		public EffectDefinitionSO Definition => _definition;
		public IEffectParameters Parameters => _parameters;
		public ICondition[] Conditions => _conditions;

		public void SetParameters(IEffectParameters p_parameters) => _parameters = p_parameters;
		/// <summary>
		/// Stores the array reference as given; no copy is made.
		/// </summary>
		public void SetConditions(ICondition[] p_conditions) => _conditions = p_conditions;
	}

	/// <summary>
	/// Lasts for a number of game minutes; modifying scales the duration.
	/// </summary>
	[Serializable]
	public class DurationCondition : ICondition, IConditionModifiable
	{
		[SerializeField] private float _minutes;

		public DurationCondition(float p_minutes) => _minutes = p_minutes;

		public float Minutes => _minutes;

		public ICondition Copy() => new DurationCondition(_minutes);
		/// <summary>
		/// Multiplies the duration: 60 minutes with modifier 1.5 becomes 90.
		/// </summary>
		public void Modify(float p_modifier) => _minutes *= p_modifier;
	}

	/// <summary>
	/// The strength an effect applies; modifying scales it.
	/// </summary>
	[Serializable]
	public class StrengthParameters : IEffectParameters, IEffectParametersModifiable
	{
		[SerializeField] private float _strength;

		public StrengthParameters(float p_strength) => _strength = p_strength;

		public float Strength => _strength;

		/// <summary>
		/// A fresh instance with the same strength, so Modify on it does not touch the original.
		/// </summary>
		public IEffectParameters Copy() => new StrengthParameters(_strength);
		/// <summary>
		/// Multiplies the strength: 10 with modifier 1.5 becomes 15.
		/// </summary>
		public void Modify(float p_modifier) => _strength *= p_modifier;
	}
}

namespace ElleLia.Core.Effects.Logic
{
	/// <summary>
	/// An effect active on a container.
	/// </summary>
	public class EffectData
	{
		/// <summary>
		/// Init-only, so an effect's data is fixed once created.
		/// </summary>
		public IObjectContainer Container { get; init; }
		public EffectDefinitionSO Definition { get; init; }
		public ICondition[] Conditions { get; init; }
		public IEffectParameters Parameters { get; init; }
	}

	public class EffectArgs
	{
		public EffectArgs(EffectData p_data) => Data = p_data;

		public EffectData Data { get; }
	}

	public interface IEffectsSceneManager : IContainerElement<ISceneContainer>
	{
		event Action<EffectArgs> OnEffectAdded;
		void AddEffect(IObjectContainer p_target, ICondition[] p_conditions, EffectDefinitionSO p_definition, IEffectParameters p_parameters);
		bool HasEffect(IObjectContainer p_target, EffectDefinitionSO p_definition);
	}

	/// <summary>
	/// Keeps the effects added to each container of the scene.
	/// </summary>
	public class EffectsSceneManager : LogicManager<ISceneContainer>, IEffectsSceneManager
	{
		/// <summary>
		/// Keyed by container; ObjectContainer does not override Equals, so lookups match the same
		/// container instance.
		/// </summary>
		private readonly Dictionary<IObjectContainer, List<EffectData>> _effects = new();

		public EffectsSceneManager(ISceneContainer p_container) : base(p_container) { }

		public event Action<EffectArgs> OnEffectAdded;

		/// <summary>
		/// Returns the stored list itself, so effects added later show through it; an unknown
		/// container gets an empty array.
		/// </summary>
		public IReadOnlyList<EffectData> GetEffects(IObjectContainer p_target) =>
			_effects.TryGetValue(p_target, out List<EffectData> effects) ? effects : Array.Empty<EffectData>();

		public void AddEffect(IObjectContainer p_target, ICondition[] p_conditions, EffectDefinitionSO p_definition, IEffectParameters p_parameters)
		{
			// Conditions and parameters are stored as passed, without copying.
			var data = new EffectData { Container = p_target, Definition = p_definition, Conditions = p_conditions, Parameters = p_parameters };
			if (!_effects.TryGetValue(p_target, out List<EffectData> effects))
				_effects[p_target] = effects = new List<EffectData>();
			effects.Add(data);
			// Raised only after the effect is stored.
			OnEffectAdded?.Invoke(new EffectArgs(data));
		}

		/// <summary>
		/// True if any effect on the target uses the same definition asset.
		/// </summary>
		public bool HasEffect(IObjectContainer p_target, EffectDefinitionSO p_definition) => GetEffects(p_target).Any(x => x.Definition == p_definition);
	}
}
