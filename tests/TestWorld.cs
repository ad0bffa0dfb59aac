using System;
using System.Collections.Generic;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using ElleLia.Core.Save.Data;
using ElleLia.Core.Statistics.Logic;
using ElleLia.VF.Items.Data;
using ElleLia.VF.Items.Logic;
using UnityEngine;
using UnityEngine.Localization;
using Xunit;
using Zenject;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ElleLia.VF.Items.Tests
{
    /// <summary>
    /// Assets made in code, with their serialized fields set as the editor would.
    /// </summary>
    internal static class Assets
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

        public static TypesRegistersData<T> Registers<T>(params Type[] p_types)
        {
            var registers = new Dictionary<Type, RegisterDefinitionSO>();
            foreach (Type type in p_types)
                registers[type] = Create<RegisterDefinitionSO>(type.Name + "_Register");
            return InspectorFields.Set(new TypesRegistersData<T>(), "_registers", registers);
        }

        /// <summary>
        /// A database of the schemes, with the item save container and the registers of the
        /// module's item and add-on types; more registers can be given for a test's own types.
        /// </summary>
        public static ItemsDatabaseSO Database(ItemSchemeSO[] p_schemes, params Type[] p_upgradeTypes)
        {
            var database = Create<ItemsDatabaseSO>("Items_Database");
            database.Elements = p_schemes;
            var container = InspectorFields.Set(Create<SaveContainerDefinitionSO>("Item_Container"), "_registers",
                new[] { Create<RegisterDefinitionSO>("Item_Types"), Create<RegisterDefinitionSO>("Item_Upgrades") });
            InspectorFields.Set(database.ItemSaveRegisters, "_itemSaveContainer", container);
            InspectorFields.Set(database.ItemSaveRegisters, "_itemRegisters", Registers<Item>(typeof(MiscellaneousItem), typeof(UsableItem), typeof(BufferItem)));
            InspectorFields.Set(database.ItemSaveRegisters, "_upgradesRegisters", Registers<ItemUpgrade>(p_upgradeTypes));
            InspectorFields.Set(database.ItemSaveRegisters, "_addonRegisters", Registers<IItemStackAddonController>(typeof(PerishItemStackAddonController)));
            return database;
        }
    }

    /// <summary>
    /// A started scene: the game's installer (effects, clock at one game minute per second,
    /// input) and the items installer, a project with the database, and a player with statistics.
    /// </summary>
    internal sealed class TestScene : IDisposable
    {
        public TestScene(ItemsDatabaseSO p_database, ItemsSceneConfigSO p_config = null)
        {
            Config = p_config ?? Assets.Create<ItemsSceneConfigSO>("Items_Scene_Config");
            var itemsInstaller = InspectorFields.Set(Assets.Create<ItemsSceneInstallerSO>("Items_Scene_Installer"), "_config", Config);
            Scene = new GameObject("Scene").AddComponent<SceneContainer>();
            InspectorFields.Set(Scene, "_installers", new ScriptableObjectInstaller[] { Assets.Create<GameSceneInstallerSO>("Game_Scene_Installer"), itemsInstaller });
            Project = new ProjectContainer(new ProjectDatabases(p_database));
            Scene.StartScene(Project);
            Player = new ObjectContainer(Scene, new GameObject("Player"));
            Player.AddElement(new StatisticsObjectManager(Player));
            Project.Player = Player;
        }

        public ItemsSceneConfigSO Config { get; }
        public SceneContainer Scene { get; }
        public ProjectContainer Project { get; }
        public ObjectContainer Player { get; }

        public T Get<T>() where T : class => Scene.GetElement<T>(true);

        /// <summary>
        /// One frame that moves the game clock by the given minutes.
        /// </summary>
        public void PassMinutes(float p_minutes) => PlayerLoop.Frame(p_minutes);

        public void Dispose()
        {
            UnityEngine.Object.Destroy(Scene.gameObject);
            UnityEngine.Object.Destroy(Player.GameObject);
        }
    }
}
