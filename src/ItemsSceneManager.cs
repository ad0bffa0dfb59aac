/*
 * Looks up the items database when constructed. InitializeElement then walks every element of the
 * database. It logs an error for each null entry, and for each entry whose localized name is null
 * or whose name is empty. Nothing is removed or repaired; the loop reports each bad entry and
 * moves on, so a single pass lists them all.
 */
using System;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using ElleLia.VF.Items.Data;
using UnityEngine;

namespace ElleLia.VF.Items 
{
    /// <summary>
    /// Validates the entries of the items database on initialization.
    /// </summary>
    internal class ItemsSceneManager : LogicManager<ISceneContainer>, IItemsSceneManager
    {
        public ItemsSceneConfigSO      Config   { get; }
        public ItemsDatabaseSO         Database { get; }

        public ItemsSceneManager(ISceneContainer p_container, ItemsSceneConfigSO p_config) : base(p_container)
        {
            Config   = p_config;
            Database = Container.Project.Databases.GetElement<ItemsDatabaseSO>(true);
        }

        public void InitializeElement()
        {
            for(int i = 0; i < Database.Elements.Length; i++)
            {
                if(Database.Elements[i] == null)
                {
                    Debug.LogError($"Null Element in items database at index: {i}");
                    continue;
                }

                if(Database.Elements[i].Data.LocalizedName == null || String.IsNullOrEmpty(Database.Elements[i].Data.Name))
                {
                    Debug.LogError($"Null item name for item scheme: {Database.Elements[i].name}");
                    continue;
                }
            }
        }
    }
}
