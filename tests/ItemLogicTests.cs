/*
 * Exercises item logic: an items transaction that merges and splits stacks, item notifications
 * that merge by scheme, and the upgrades controller's add, remove and type lookup. Small private
 * types supply a concrete upgrade, a subtype of it and a notification of another kind.
 */
using System;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Save.Logic;
using ElleLia.VF.Items.Data;
using ElleLia.VF.Items.Logic;
using ElleLia.VF.Notification.Logic;
using UnityEngine;
using Xunit;

namespace ElleLia.VF.Items.Tests
{
    public class ItemLogicTests
    {
        /// <summary>
        /// Names each scheme Ore followed by its id, which the notification text assertion relies
        /// on.
        /// </summary>
        private static MiscellaneousSchemeSO Scheme(uint p_id, bool p_stackable = true)
        {
            var scheme = Assets.Scheme<MiscellaneousSchemeSO>(p_id, "Ore " + p_id, Assets.Category("Resource"));
            scheme.Data.CanBeStacked = p_stackable;
            return scheme;
        }

        [Fact]
        public void TransactionMergesStackablesAndRemovesEachStack()
        {
            var transaction = new ItemsTransaction(null);
            MiscellaneousSchemeSO ore = Scheme(1), sword = Scheme(2, false);
            Item ore1 = ore.CreateEntityInstance(null, 0), sword1 = sword.CreateEntityInstance(null, 0), sword2 = sword.CreateEntityInstance(null, 0);
            // Two ore instances from one stackable scheme merge into a single stack of 2 + 3 = 5,
            // while each non-stackable sword gets its own stack of 1.
            transaction.Add(ore1, 2);
            transaction.Add(ore.CreateEntityInstance(null, 0), 3);
            transaction.Add(sword1);
            transaction.Add(sword2);
            Assert.Equal(new[] { 5, 1, 1 }, Array.ConvertAll(new[] { 0, 1, 2 }, x => transaction.ItemsStacks[x].Amount));
            // Removing through either ore instance acts on the merged stack: 5 − 2 = 3. Removing
            // sword1 drops its stack, so sword2 moves to index 1.
            transaction.Remove(ore1, 2);
            transaction.Remove(sword1);
            Assert.Equal((3, sword2), (transaction.ItemsStacks[0].Amount, transaction.ItemsStacks[1].Item));
            // Removing more than a stack holds (10 > 3) removes the whole stack rather than
            // failing.
            transaction.Remove(ore1, 10);
            transaction.Remove(sword2);
            Assert.Empty(transaction.ItemsStacks);
        }

        [Fact]
        public void NotificationMergesSameSchemeOnly()
        {
            var ore = Scheme(1);
            var notification = new ItemsNotification("Got", ore, 2);
            var updates = 0;
            notification.OnUpdate += () => updates++;
            // Notifications for the same scheme merge even when one is built from an item
            // instance: 2 + 3 gives x5 and raises OnUpdate once. Notifications for other schemes
            // and of other types are refused.
            Assert.True(notification.MergeWithOther(new ItemsNotification("Got", ore.CreateEntityInstance(null, 9), 3)));
            Assert.False(notification.MergeWithOther(new ItemsNotification("Got", Scheme(2), 1)));
            Assert.False(notification.MergeWithOther(new Toast()));
            Assert.Equal(("Ore 1 x5", 1), (notification.SubText, updates));
        }

        [Fact]
        public void UpgradesGetFreshIdsAndMatchByType()
        {
            var controller = new ItemUpgradesController();
            Rune first = new Rune(), fire = new FireRune(), last = new Rune();
            // Adding the same upgrade object a second time fails.
            Assert.True(controller.AddUpgrade(first) && controller.AddUpgrade(fire));
            Assert.False(controller.AddUpgrade(fire));
            Assert.True(controller.RemoveUpgrade(first));
            // The generic lookup accepts a subtype, so it finds FireRune. The Type overload needs
            // an exact match and finds nothing once the plain Rune is removed.
            Assert.Equal((fire, null), (controller.GetUpgrade<Rune>(), controller.GetUpgrade(typeof(Rune))));
            Assert.True(controller.AddUpgrade(last));
            // A newly added upgrade gets an id that differs from those of the upgrades still
            // present.
            Assert.NotEqual(fire.ID, last.ID);
            Assert.Equal(2, controller.GetUpgrades().Count);
        }

        private class Rune : ItemUpgrade
        {
            public override void Activate(IObjectContainer p_objectContainer) { }
            public override void Deactivate(IObjectContainer p_objectContainer) { }
            public override void Save(ISaveRegisterController p_register) { }
            public override void Load(ILoadRegisterController p_register) { }
        }

        private sealed class FireRune : Rune
        {
        }

        /// <summary>
        /// A notification of an unrelated type whose OnUpdate accessors discard handlers, so
        /// merging into another notification must reject it.
        /// </summary>
        private sealed class Toast : INotification
        {
            public bool UseLocalization => false;
            public string TextLocalizationKey => "";
            public string SubTextLocalizationKey => "";
            public string LocalizationTable => "";
            public string Text => "";
            public Sprite Icon => null;
            public string SubText => "";
            public bool PreventStack => true;
            public event Action OnUpdate { add { } remove { } }
            public bool MergeWithOther(INotification p_other) => false;
        }
    }
}
