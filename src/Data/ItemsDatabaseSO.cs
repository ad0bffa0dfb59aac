/*
 * Item database asset holding the scheme list and the save-register mapping. Its three
 * CreateEntityInstance overloads all funnel into the UlongID one, which finds the scheme and lets
 * it build the item.
 */
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Save.Data;
using ElleLia.VF.Items.Data;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using UnityEngine;

namespace ElleLia.VF.Items.Data
{
    [CreateAssetMenu(fileName = "Items_Database", menuName = "Databases/Items/Items Database", order = 0)]
    public sealed class ItemsDatabaseSO : DatabaseSO<ItemSchemeSO>
    {
        [field: SerializeField] public override ItemSchemeSO[] Elements { get; set; }

        [field: Space(5), OdinSerialize]
        public ItemSaveRegisters ItemSaveRegisters { get; set; } = new ItemSaveRegisters();

        public Item CreateEntityInstance(ISceneContainer p_sceneContainer, UlongID p_entityID, string p_entityGuid = "", bool p_throwError = true)
        {
            // Lookup uses the first half of the ID and passes the second half as params. With
            // p_throwError false, a missing scheme gives null.
            return GetElementByID(p_entityID.GetUintID(), p_throwError)?.CreateEntityInstance(p_sceneContainer, p_entityID.Uint2, p_entityGuid, p_throwError);
        }
        /// <summary>
        /// Converts the ReferenceID through UlongID's constructor before the lookup.
        /// </summary>
        public Item CreateEntityInstance(ISceneContainer p_sceneContainer, ReferenceID p_entityID, string p_entityGuid = "", bool p_throwError = true)
        {
            return CreateEntityInstance(p_sceneContainer, new UlongID(p_entityID), p_entityGuid, p_throwError);
        }
        
        /// <summary>
        /// The scheme ID becomes the first ID half and p_params the second, matching the layout of
        /// ItemSchemeSO.CreateEntityInstance.
        /// </summary>
        public Item CreateEntityInstance(ISceneContainer p_sceneContainer, UintID p_schemeID, uint p_params, string p_entityGuid = "", bool p_throwError = true) =>
            CreateEntityInstance(p_sceneContainer, new UlongID(p_schemeID.Value, p_params), p_entityGuid, p_throwError);
    }
}
