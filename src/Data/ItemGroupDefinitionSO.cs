/*
 * Base asset for item group definitions, named after its asset without "Definition".
 */
using Sirenix.OdinInspector;

namespace ElleLia.VF.Items.Data
{
	public abstract class ItemGroupDefinitionSO : SerializedScriptableObject
	{
		public string Name => name.RemoveSpecialCharacters().Replace("Definition", string.Empty);
	}
}
