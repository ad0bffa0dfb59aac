using System;
using System.Linq;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using ElleLia.Core.Save.Data;
using ElleLia.Core.Statistics.Logic;
using ElleLia.VF.Items.Data;
using ElleLia.VF.Items.Logic;
using UnityEngine;
using UnityEngine.Localization;
using Zenject;

namespace ElleLia.Example
{
    /// <summary>
    /// The host's part: assets made in code with their serialized fields set as the editor would,
    /// and a scene started through its installers, as the engine would start it.
    /// </summary>
    public static class Assets
    {
        public static T Create<T>(string p_name) where T : ScriptableObject, new()
        {
            var asset = ScriptableObject.CreateInstance<T>();
            asset.name = p_name;
            return asset;
        }

        public static ItemCategorySO Category(string p_name, string p_localizedName = null)
        {
            var category = Create<ItemCategorySO>(p_name + "_Category");
            InspectorFields.Set(category, "_name", p_localizedName == null ? new LocalizedString() : new LocalizedString("en", p_localizedName));
            return category;
        }

        public static T Scheme<T>(uint p_id, string p_name, ItemCategorySO p_category, float p_weight = 1f, int p_baseValue = 10) where T : ItemSchemeSO, new()
        {
            var scheme = Create<T>(p_name.Replace(' ', '_') + "_Scheme");
            InspectorFields.Set(scheme, "_elementId", new UintID(p_id));
            scheme.Data.Category = p_category;
            scheme.Data.Weight = p_weight;
            scheme.Data.BaseValue = p_baseValue;
            InspectorFields.Set(scheme.Data, "_name", new LocalizedString("en", p_name));
            InspectorFields.Set(scheme.Data, "_description", new LocalizedString("en", p_name + " description"));
            return scheme;
        }

        public static T Perishable<T>(T p_scheme, int p_days) where T : ItemSchemeSO
        {
            var data = InspectorFields.Set(new PerishItemAddonData(), "_daysToPerish", p_days);
            InspectorFields.Set(p_scheme.Data, "_addons", new IItemAddonInspector[] { InspectorFields.Set(new PerishItemAddon(), "_data", data) });
            return p_scheme;
        }

        public static TypesRegistersData<T> Registers<T>(params Type[] p_types) => InspectorFields.Set(new TypesRegistersData<T>(), "_registers",
            p_types.ToDictionary(x => x, x => Create<RegisterDefinitionSO>(x.Name + "_Register")));

        /// <summary>
        /// A database of the schemes, with the item save container and the registers of the
        /// module's item and add-on types and of the given upgrade types.
        /// </summary>
        public static ItemsDatabaseSO Database(ItemSchemeSO[] p_schemes, params Type[] p_upgradeTypes)
        {
            var database = Create<ItemsDatabaseSO>("Items_Database");
            database.Elements = p_schemes;
            var container = InspectorFields.Set(Create<SaveContainerDefinitionSO>("Item_Save_Container"), "_registers",
                new[] { Create<RegisterDefinitionSO>("Item_Types_Register"), Create<RegisterDefinitionSO>("Item_Upgrades_Register") });
            InspectorFields.Set(database.ItemSaveRegisters, "_itemSaveContainer", container);
            InspectorFields.Set(database.ItemSaveRegisters, "_itemRegisters", Registers<Item>(typeof(MiscellaneousItem), typeof(UsableItem), typeof(BufferItem)));
            InspectorFields.Set(database.ItemSaveRegisters, "_upgradesRegisters", Registers<ItemUpgrade>(p_upgradeTypes));
            InspectorFields.Set(database.ItemSaveRegisters, "_addonRegisters", Registers<IItemStackAddonController>(typeof(PerishItemStackAddonController)));
            return database;
        }

        /// <summary>
        /// Starts a scene with the game's installer (effects, a clock at one game minute per
        /// second, input) and the items installer, in a project holding the database, and gives
        /// the project a player with statistics.
        /// </summary>
        public static SceneContainer StartScene(ItemsDatabaseSO p_database, ItemsSceneConfigSO p_config, out ProjectContainer p_project)
        {
            var scene = new GameObject("Scene").AddComponent<SceneContainer>();
            var itemsInstaller = InspectorFields.Set(Create<ItemsSceneInstallerSO>("Items_Scene_Installer"), "_config", p_config);
            InspectorFields.Set(scene, "_installers", new ScriptableObjectInstaller[] { Create<GameSceneInstallerSO>("Game_Scene_Installer"), itemsInstaller });
            p_project = new ProjectContainer(new ProjectDatabases(p_database));
            scene.StartScene(p_project);

            var player = new ObjectContainer(scene, new GameObject("Player"));
            player.AddElement(new StatisticsObjectManager(player));
            p_project.Player = player;
            return scene;
        }
    }
}
