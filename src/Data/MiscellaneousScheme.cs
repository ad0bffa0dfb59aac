/*
 * Defines a plain item kind: data holding only a prefab, an item that adds no save state of its
 * own, and a scheme asset that creates such items from its one data instance.
 */
using System;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Save.Logic;
using UnityEngine;
using UnityEngine.Analytics;

namespace ElleLia.VF.Items.Data
{
    [Serializable]
    public class MiscellaneousData : ItemData, IPrefabItemData
    {
        [SerializeField] GameObject _prefab;

        /// <summary>
        /// Gender and the player flag are ignored, so one prefab is used for every case.
        /// </summary>
        public GameObject GetPrefab(Gender p_gender, bool p_forPlayer)
        {
            return _prefab;
        }
    }

    public class MiscellaneousItem : Item
    {
        public MiscellaneousItem(UlongID p_id, Guid p_guid, MiscellaneousData p_data) : base(p_id, p_guid, p_data)
        {
        }
        
        /// <summary>
        /// These overrides are empty, so this item adds nothing of its own to a save or a load.
        /// </summary>
        protected override void OnSave(ISaveRegisterController p_register)
        {
            
        }

        protected override void OnLoad(ILoadRegisterController p_register)
        {
            
        }
    }

    [CreateAssetMenu(menuName = "Schemes/Items/Miscellaneous Item Scheme")]
    public class MiscellaneousSchemeSO : ItemSchemeSO
    {
        public override ItemData Data => _miscData;
        
        [SerializeField] MiscellaneousData _miscData = new MiscellaneousData();
        
        protected override Item CreateItem(UlongID p_id, Guid p_guid)
        {
            // Every created item is given the same _miscData instance.
            return new MiscellaneousItem(p_id, p_guid, _miscData);
        }
    }
}
