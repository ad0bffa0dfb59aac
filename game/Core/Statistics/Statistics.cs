/*
 * Defines statistics and their modifiers. Each object container has a manager that only keeps the
 * container it was built with.
 */
using System;
using System.Linq;
using ElleLia.Core.Architecture.Data;
using UnityEngine;

namespace ElleLia.Core.Statistics.Data
{
	[CreateAssetMenu(menuName = "Definitions/Statistics/Statistic Definition")]
	public class StatisticDefinitionSO : ScriptableObject
	{
	}

	[Serializable]
	public class StatisticModifier
	{
		public StatisticModifier(float p_value, bool p_isPercentage)
		{
			Value = p_value;
			IsPercentage = p_isPercentage;
		}

		public float Value { get; }
		public bool IsPercentage { get; }
	}

	/// <summary>
	/// Modifiers that apply to one statistic.
	/// </summary>
	[Serializable]
	public class StatModifiersReference
	{
		public StatisticDefinitionSO Stat;

		/// <summary>
		/// This starts empty, and so never holds null.
		/// </summary>
		public StatisticModifier[] Modifiers { get; private set; } = Array.Empty<StatisticModifier>();

		/// <summary>
		/// Concat followed by ToArray builds a new array each time. An array read earlier keeps its
		/// old contents, and a null p_modifiers throws.
		/// </summary>
		public void AddModifiers(StatisticModifier[] p_modifiers) => Modifiers = Modifiers.Concat(p_modifiers).ToArray();
	}
}

namespace ElleLia.Core.Statistics.Logic
{
	public interface IStatisticsObjectManager : IContainerElement<IObjectContainer>
	{
	}

	/// <summary>
	/// The statistics of one object container; an object that holds it can receive effects.
	/// </summary>
	public class StatisticsObjectManager : IStatisticsObjectManager
	{
		/// <summary>
		/// Unlike the scene managers, this is not a LogicManager. It only stores the given
		/// container.
		/// </summary>
		public StatisticsObjectManager(IObjectContainer p_container) => Container = p_container;

		public IObjectContainer Container { get; }
	}
}
