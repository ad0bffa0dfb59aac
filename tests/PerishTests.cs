/*
 * Checks perish timing for food stacks by advancing the test scene's game clock one frame at a
 * time and recording each OnStackPerish event. Each database holds the tests' perishable schemes
 * plus the rotten-food scheme.
 */
using System.Collections.Generic;
using ElleLia.VF.Items.Data;
using Xunit;

namespace ElleLia.VF.Items.Tests
{
    public class PerishTests
    {
        /// <summary>
        /// This is the scheme the first test expects to be reported when a stack perishes.
        /// </summary>
        private readonly ItemSchemeSO _rotten = Assets.Scheme<MiscellaneousSchemeSO>(PerishItemAddonData.ROTTEN_FOOD_ITEM_ID, "Rotten Food", Assets.Category("Food"));

        private static ItemSchemeSO Perishable(uint p_id, int p_days) => Assets.Perishable(Assets.Scheme<MiscellaneousSchemeSO>(p_id, "Food " + p_id, Assets.Category("Food")), p_days);

        /// <summary>
        /// Records every (stack, scheme) pair the stack's perish addon raises, in order. The
        /// handler is never removed, so the list grows for the stack's whole life.
        /// </summary>
        private static List<(ItemStack, ItemSchemeSO)> Watch(ItemStack p_stack)
        {
            var perished = new List<(ItemStack, ItemSchemeSO)>();
            p_stack.GetAddon<PerishItemStackAddonController>().OnStackPerish += perished.Add;
            return perished;
        }

        [Fact]
        public void StackPerishesIntoRottenFoodAfterItsDays()
        {
            var meat = Perishable(1, 2);
            using var scene = new TestScene(Assets.Database(new[] { meat, _rotten }));
            var stack = new ItemStack(scene.Scene, meat.CreateEntityInstance(scene.Scene, 0), 2);
            var perished = Watch(stack);

            // Two days are 2880 game minutes, so nothing may fire one minute short, and exactly
            // one event must fire on the next minute.
            scene.PassMinutes(2879);
            Assert.Empty(perished);
            scene.PassMinutes(1);
            Assert.Equal((stack, _rotten), Assert.Single(perished));
        }

        [Fact]
        public void DestroyCancelsAndCopyKeepsItsOwnTimer()
        {
            var meat = Perishable(1, 2);
            using var scene = new TestScene(Assets.Database(new[] { meat, _rotten }));
            var destroyed = new ItemStack(scene.Scene, meat.CreateEntityInstance(scene.Scene, 0), 1);
            var source = new ItemStack(scene.Scene, meat.CreateEntityInstance(scene.Scene, 0), 1);
            // The copy is made before the source is destroyed, and it is expected to keep a timer
            // of its own.
            var copy = new ItemStack(source);
            var destroyedPerished = Watch(destroyed);
            var sourcePerished = Watch(source);
            var copyPerished = Watch(copy);
            destroyed.OnDestroy();
            source.OnDestroy();

            scene.PassMinutes(2880);
            Assert.Empty(destroyedPerished);
            Assert.Empty(sourcePerished);
            Assert.Equal(copy, Assert.Single(copyPerished).Item1);

            scene.PassMinutes(1440);
            // A copy of a stack that has already perished is expected not to fire again.
            var perishedCopy = Watch(new ItemStack(copy));
            scene.PassMinutes(1);
            Assert.Empty(perishedCopy);
        }

        [Fact]
        public void MergeMovesPerishTimeToAmountWeightedMean()
        {
            var slow = Perishable(1, 1);
            var fresh = Perishable(2, 0);
            using var scene = new TestScene(Assets.Database(new[] { slow, fresh, _rotten }));
            // Traced: the one-day stack starts at minute 560 and is due at 2000. The zero-day
            // stack of 3 starts at 1000 and is due at once. The merge gives (3×1000 + 1×2000) / 4
            // = 1250, which is 250 minutes away.
            scene.PassMinutes(560);
            var late = new ItemStack(scene.Scene, slow.CreateEntityInstance(scene.Scene, 0), 1);
            scene.PassMinutes(440);
            var stack = new ItemStack(scene.Scene, fresh.CreateEntityInstance(scene.Scene, 0), 3);
            var perished = Watch(stack);
            stack.GetAddon<PerishItemStackAddonController>().OnStackMerge(late);
            late.OnDestroy();

            scene.PassMinutes(249);
            Assert.Empty(perished);
            scene.PassMinutes(1);
            Assert.Single(perished);
        }
    }
}
