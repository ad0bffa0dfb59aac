/*
 * Addon settings stored on item data. Each inspector holds Odin-serialized settings of type TData
 * and, for each item stack, creates a new TController initialised with the scene container, the
 * stack and those settings.
 */
using System;
using ElleLia.Core.Architecture.Data;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using Sirenix.Utilities;
using UnityEngine;

namespace ElleLia.VF.Items.Data
{
	[Serializable]
	public abstract class BaseItemAddonData
	{
		[OdinSerialize, HideInInspector] private Guid _instanceGuid;
	}

	[Serializable]
	public abstract class ItemAddonInspector<TController, TData> : IItemAddonInspector
		where TData : BaseItemAddonData, new()
		where TController : class, IItemStackAddonController, new()
	{
		[OdinSerialize] private TData _data = new();

		public string Name => typeof(TData).GetNiceName().Replace($"{nameof(ElleLia)}.{nameof(VF)}.", string.Empty);

		public IItemStackAddonController CreateController(ISceneContainer p_sceneContainer, ItemStack p_stack)
		{
			// Every controller from this inspector receives the same data instance.
			var controller = new TController();
			controller.Init(p_sceneContainer, p_stack, _data);
			return controller;
		}
	}
}
