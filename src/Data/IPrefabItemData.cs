/*
 * Supplies an item's prefab, chosen by gender and by whether it's for the player.
 */
using UnityEngine;
using UnityEngine.Analytics;

namespace ElleLia.VF.Items.Data
{
	public interface IPrefabItemData
	{
		GameObject GetPrefab(Gender p_gender, bool p_forPlayer);
	}
}
