/*
 * Describes an item with a float durability next to a ushort maximum, which can be taken,
 * repaired, set directly or read as a percentage. Implementers raise an event on each take, repair
 * or destruction, and each event passes the item along.
 */
using ElleLia.Core.Architecture.Data;
using System;

namespace ElleLia.VF.Items.Data
{
	public interface IDurableItem
	{
		public event Action<IDurableItem> OnDurabilityTaken;

		public event Action<IDurableItem> OnDurabilityRepaired;

		public event Action<IDurableItem> OnDestroy;

		public UlongID ID { get; }
		public Guid GUID { get; }
		public DurabilityType DurabilityType { get; }
		public ushort MaxDurability { get; }
		public float Durability { get; }

		void TakeDurability(float p_durability);
		void RepairDurability(float p_durability);
		float GetDurabilityPercentage();
		void SetDurability(float p_durability);
		void SetMaxDurability(ushort p_maxDurability);
	}
}
