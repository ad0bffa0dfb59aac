/*
 * Round-trips item stacks through a SaveRegister and checks what a loaded stack keeps. The checks
 * cover its ID, GUID, amounts, states, buffer usage, the time left before perishing and item
 * upgrades. A scheme missing from the load database must log an error and yield no stack. Nested
 * gear, scheme and upgrade types give the upgrade test an item that implements IUpgradeableItem.
 */
using System;
using System.Linq;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Save.Logic;
using ElleLia.VF.Items.Data;
using UnityEngine;
using Xunit;

namespace ElleLia.VF.Items.Tests
{
    public class SaveLoadTests
    {
        /// <summary>
        /// Saves the stack against one database and loads it against another, or against the same
        /// one when none is given. This lets a test load with a database that lacks the stack's
        /// scheme.
        /// </summary>
        private static ItemStack Reload(TestScene p_scene, ItemStack p_stack, ItemsDatabaseSO p_saveDatabase, ItemsDatabaseSO p_loadDatabase = null)
        {
            var register = new SaveRegister();
            p_stack.Save(register, p_saveDatabase);
            register.Save();
            ItemStack loaded = null;
            // CreateAndLoad only registers the callback. The stack arrives when register.Load()
            // runs, so loaded stays null if the callback is never called.
            ItemStack.CreateAndLoad(register, p_scene.Scene, p_loadDatabase ?? p_saveDatabase, p_loaded => loaded = p_loaded);
            register.Load();
            return loaded;
        }

        [Theory]
        [InlineData(0.25f, 0.25f)]
        [InlineData(0f, 1f)]
        public void BufferStackRoundTrips(float p_usage, float p_expectedUsage)
        {
            var database = Assets.Database(new ItemSchemeSO[] { Assets.Scheme<BufferSchemeSO>(11, "Tea", Assets.Category("Food")) });
            using var scene = new TestScene(database);
            // 7 becomes the second part of the UlongID asserted below, next to scheme id 11.
            var item = (BufferItem)database.Elements[0].CreateEntityInstance(scene.Scene, 7);
            item.UsageValue = p_usage;
            var stack = new ItemStack(scene.Scene, item, 3) { LockedAmount = 1, State = ItemStackState.Hidden };
            // State is assigned again after the initializer. The assertion below expects
            // PreviousState to be Hidden as well.
            stack.State = ItemStackState.Hidden;

            var loaded = Reload(scene, stack, database);

            var loadedItem = Assert.IsType<BufferItem>(loaded.Item);
            Assert.Equal(new UlongID(11, 7), loadedItem.ID);
            Assert.Equal(item.GUID, loadedItem.GUID);
            Assert.Equal((3, 1), (loaded.Amount, loaded.LockedAmount));
            Assert.Equal((ItemStackState.Hidden, ItemStackState.Hidden), (loaded.State, loaded.PreviousState));
            // A usage of 0.25 must survive unchanged, while a usage of zero is expected to load as
            // 1.
            Assert.Equal(p_expectedUsage, loadedItem.UsageValue);
        }

        [Fact]
        public void LoadedPerishableKeepsTimeLeft()
        {
            var rotten = Assets.Scheme<MiscellaneousSchemeSO>(PerishItemAddonData.ROTTEN_FOOD_ITEM_ID, "Rotten", Assets.Category("Food"));
            var milk = Assets.Perishable(Assets.Scheme<MiscellaneousSchemeSO>(12, "Milk", rotten.Data.Category), 2);
            var database = Assets.Database(new ItemSchemeSO[] { milk, rotten });
            using var scene = new TestScene(database);
            var stack = new ItemStack(scene.Scene, milk.CreateEntityInstance(scene.Scene, 0), 2);
            // Traced: the two-day milk has 1440 of its 2880 minutes left when saved. The 5000
            // minutes that pass before loading must not count, so the loaded stack perishes
            // exactly 1440 minutes after load.
            scene.PassMinutes(1440);
            var register = new SaveRegister();
            stack.Save(register, database);
            register.Save();
            // Destroying the original keeps its own timer from firing while the saved copy waits
            // to be loaded.
            stack.OnDestroy();
            scene.PassMinutes(5000);

            ItemStack loaded = null;
            ItemStack.CreateAndLoad(register, scene.Scene, database, p_loaded => loaded = p_loaded);
            register.Load();
            Assert.True(loaded.TryGetAddon(out PerishItemStackAddonController perish));
            (ItemStack, ItemSchemeSO)? perished = null;
            perish.OnStackPerish += p_args => perished = p_args;
            scene.PassMinutes(1439);
            Assert.Null(perished);
            scene.PassMinutes(1);
            Assert.Equal((loaded, rotten), perished);
        }

        [Fact]
        public void PerishedStackLoadsWithoutPerishingAgain()
        {
            var rotten = Assets.Scheme<MiscellaneousSchemeSO>(PerishItemAddonData.ROTTEN_FOOD_ITEM_ID, "Rotten", Assets.Category("Food"));
            var milk = Assets.Perishable(Assets.Scheme<MiscellaneousSchemeSO>(12, "Milk", rotten.Data.Category), 1);
            var database = Assets.Database(new ItemSchemeSO[] { milk, rotten });
            using var scene = new TestScene(database);
            var stack = new ItemStack(scene.Scene, milk.CreateEntityInstance(scene.Scene, 0), 1);
            // One full day perishes the one-day milk before saving. The reloaded stack must then
            // stay silent for the next 3000 minutes.
            scene.PassMinutes(1440);

            var loaded = Reload(scene, stack, database);
            var perishes = 0;
            loaded.GetAddon<PerishItemStackAddonController>().OnStackPerish += _ => perishes++;
            scene.PassMinutes(3000);
            Assert.Equal(0, perishes);
        }

        [Fact]
        public void StackOfUnknownSchemeLogsErrorAndIsDropped()
        {
            var database = Assets.Database(new ItemSchemeSO[] { Assets.Scheme<MiscellaneousSchemeSO>(13, "Rope", Assets.Category("Tools")) });
            using var scene = new TestScene(database);
            var stack = new ItemStack(scene.Scene, database.Elements[0].CreateEntityInstance(scene.Scene, 0), 1);
            string error = null;
            // Keeps only the first message logged with type Error, because ??= leaves later ones
            // out.
            Application.LogCallback onLog = (p_message, _, p_type) => error ??= p_type == LogType.Error ? p_message : null;
            Application.logMessageReceived += onLog;
            try
            {
                // Loading against an empty database leaves the callback uncalled, so Reload
                // returns null. The handler is removed in finally, so later tests do not log into
                // this lambda.
                Assert.Null(Reload(scene, stack, database, Assets.Database(Array.Empty<ItemSchemeSO>())));
            }
            finally
            {
                Application.logMessageReceived -= onLog;
            }
            Assert.StartsWith("Failed to get scheme", error);
        }

        [Fact]
        public void UpgradeableItemKeepsUpgrades()
        {
            var scheme = Assets.Scheme<GearSchemeSO>(14, "Pickaxe", Assets.Category("Tools"));
            var database = Assets.Database(new ItemSchemeSO[] { scheme }, typeof(LevelUpgrade));
            using var scene = new TestScene(database);
            var item = (GearItem)scheme.CreateEntityInstance(scene.Scene, 0);
            item.UpgradesController.AddUpgrade(new LevelUpgrade { Level = 2 });
            item.UpgradesController.AddUpgrade(new LevelUpgrade { Level = 5 });

            var loaded = (GearItem)Reload(scene, new ItemStack(scene.Scene, item, 1), database).Item;

            // Both upgrades must come back in the order they were added.
            Assert.Equal(new[] { 2, 5 }, loaded.UpgradesController.GetUpgrades().Cast<LevelUpgrade>().Select(x => x.Level));
        }

        /// <summary>
        /// Its OnSave and OnLoad write and read nothing, so the upgrades that survive the round
        /// trip are persisted outside these overrides.
        /// </summary>
        public class GearItem : MiscellaneousItem, IUpgradeableItem
        {
            public GearItem(UlongID p_id, Guid p_guid, MiscellaneousData p_data) : base(p_id, p_guid, p_data)
            {
            }

            public ItemUpgradesController UpgradesController { get; } = new ItemUpgradesController();

            protected override void OnSave(ISaveRegisterController p_register)
            {
            }

            protected override void OnLoad(ILoadRegisterController p_register)
            {
            }
        }

        public class GearSchemeSO : MiscellaneousSchemeSO
        {
            /// <summary>
            /// Builds a GearItem from the scheme's data, cast to MiscellaneousData, so the stack
            /// holds an IUpgradeableItem.
            /// </summary>
            protected override Item CreateItem(UlongID p_id, Guid p_guid) => new GearItem(p_id, p_guid, (MiscellaneousData)Data);
        }

        /// <summary>
        /// Its only state is Level, stored under key 0. Activate and Deactivate do nothing here.
        /// </summary>
        public class LevelUpgrade : ItemUpgrade
        {
            public int Level;

            public override void Activate(IObjectContainer p_objectContainer)
            {
            }

            public override void Deactivate(IObjectContainer p_objectContainer)
            {
            }

            public override void Save(ISaveRegisterController p_register) => p_register.SetValue(0u, Level);

            public override void Load(ILoadRegisterController p_register) => Level = p_register.GetValue<int>(0u);
        }
    }
}
