/*
 * Checks the item data layer: building items from schemes through the database, the value formula
 * with modifier assets and runtime handlers, and scheme text matching. It also covers stack amount
 * and state rules, amount references, category lists and naming, and the stack and modifier
 * utilities. Each test builds its scriptable-object assets in code through the Assets helpers and
 * asserts on the results.
 */
using System;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Statistics.Data;
using ElleLia.VF.Items.Data;
using UnityEngine;
using UnityEngine.Localization;
using Xunit;

namespace ElleLia.VF.Items.Tests
{
    public class ItemDataTests
    {
        /// <summary>
        /// The default weight is 1.239, which lets a test see how weight is stored.
        /// </summary>
        private static MiscellaneousSchemeSO Scheme(uint p_id = 7, float p_weight = 1.239f) =>
            Assets.Scheme<MiscellaneousSchemeSO>(p_id, "Iron Sword", Assets.Category("Weapon"), p_weight);

        [Fact]
        public void DatabaseCreatesItemFromSchemeByLongId()
        {
            var scheme = Scheme();
            // The database holds schemes 8 and 7 in that order, so the lookup below must find 7
            // even though it is not first.
            using var scene = new TestScene(Assets.Database(new ItemSchemeSO[] { Scheme(8), scheme }));
            var database = scene.Project.Databases.GetElement<ItemsDatabaseSO>(true);
            // The scheme is found by the first part, 7, of the long id, while the item keeps the
            // whole id (7, 3).
            var item = database.CreateEntityInstance(scene.Scene, new UlongID(7, 3));
            // 1.239 is stored as 1.23, so weight is cut to two decimals rather than rounded to
            // 1.24.
            Assert.Equal(("Iron Sword", scheme.Data.Category, 1.23f, new UlongID(7, 3)), (item.Name, item.ItemCategory, item.Weight, item.ID));
            // An unknown scheme gives null when errors are turned off and throws
            // KeyNotFoundException otherwise.
            Assert.Null(database.CreateEntityInstance(scene.Scene, new UlongID(9, 3), p_throwError: false));
            Assert.Throws<System.Collections.Generic.KeyNotFoundException>(() => database.CreateEntityInstance(scene.Scene, new UlongID(9, 3)));
            // Creating an item from a scheme that has no category throws.
            scheme.Data.Category = null;
            Assert.Throws<NullReferenceException>(() => scheme.CreateEntityInstance(scene.Scene, 0));
        }

        [Theory]
        [InlineData(ValueCalculationType.Sum, 33, 41)]
        [InlineData(ValueCalculationType.Multiply, 42, 52)]
        public void ValueAppliesTierAndWeightModifiers(ValueCalculationType p_type, int p_value, int p_handledValue)
        {
            var curve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
            var scheme = Scheme(7, 50f);
            scheme.Data.Tier = 3;
            scheme.CalculationType = p_type;
            scheme.Modifiers = new ItemValueModifierSO[]
            {
                InspectorFields.Set(Assets.Create<TierValueModifierSO>("Tier"), "TierValueCurve", curve),
                InspectorFields.Set(Assets.Create<WeightValueModifierSO>("Weight"), "_weightValueCurve", curve)
            };
            var item = scheme.CreateEntityInstance(null, 0);
            Assert.Equal(p_value, item.GetValue());
            // A handler returning 1.25 scales the value: 33 × 1.25 = 41.25 gives 41, and 42 × 1.25
            // = 52.5 gives 52.
            item.OnGetValueModifiers += _ => 1.25f;
            Assert.Equal(p_handledValue, item.GetValue());
            // Handler results multiply: 1.25 × 0.8 = 1, so the value returns to its unhandled
            // number.
            item.OnGetValueModifiers += _ => 0.8f;
            Assert.Equal(p_value, item.GetValue());
        }

        [Fact]
        public void SchemeMatchesNameAndIdsAndNamesItself()
        {
            var scheme = Scheme(0x1A2B);
            // Matching ignores case and accepts part of the name, the id in decimal (0x1A2B =
            // 6699) and the id in lowercase hex.
            Assert.True(scheme.IsMatch("SWORD") && scheme.IsMatch("6699") && scheme.IsMatch("1a2b"));
            Assert.False(scheme.IsMatch("copper"));
            Assert.Equal("Iron Sword", scheme.ElementName);
        }

        [Fact]
        public void StackGuardsAmountLockAndState()
        {
            var scheme = Scheme();
            var stack = new ItemStack(null, scheme.CreateEntityInstance(null, 0), 5);
            // A negative amount and a lock above the amount are both rejected, which leaves 5 and
            // 0.
            stack.Amount = -1;
            stack.LockedAmount = 6;
            Assert.Equal((5, 0), (stack.Amount, stack.LockedAmount));
            stack.LockedAmount = 4;
            // Lowering the amount to 3 pulls the lock of 4 down to 3, so nothing is left unlocked.
            stack.Amount = 3;
            Assert.Equal((3, 0), (stack.LockedAmount, stack.UnlockedAmount));
            stack.State = ItemStackState.Hidden;
            // SetPreviousState returns the stack to Normal and records Hidden as the previous
            // state.
            stack.SetPreviousState();
            Assert.Equal((ItemStackState.Normal, ItemStackState.Hidden), (stack.State, stack.PreviousState));
            // A non-stackable item keeps its stack at 1 whatever amount is set.
            scheme.Data.CanBeStacked = false;
            var single = new ItemStack(null, scheme.CreateEntityInstance(null, 0), 1);
            single.Amount = 2;
            Assert.Equal(1, single.Amount);
        }

        [Fact]
        public void ReferenceGivesAmountAndRangeText()
        {
            var reference = InspectorFields.Set(new ItemReference(), "_amount", 3);
            // With a multiplier of 2, a fixed amount of 3 shows as 6.
            Assert.Equal((3, "6"), (reference.GetAmount(), reference.GetAmountStringWithRange(2)));
            InspectorFields.Set(reference, "_randomRange", true);
            // For the range −3..0, GetAmount still gives 1, and the text shows both ends doubled
            // and joined by a dash.
            reference.AmountRange = new Vector2Int(-3, 0);
            Assert.Equal((1, "-6-0"), (reference.GetAmount(), reference.GetAmountStringWithRange(2)));
            // When both ends are equal, the reference gives that amount and shows a single doubled
            // number.
            reference.AmountRange = new Vector2Int(2, 2);
            Assert.Equal((2, "4"), (reference.GetAmount(), reference.GetAmountStringWithRange(2)));
        }

        [Fact]
        public void CategoriesComeFromTabsGroupsAndTypes()
        {
            var wood = InspectorFields.Set(Assets.Create<ItemCategorySO>("Dry_Wood Category"), "_name", new LocalizedString());
            var ore = Assets.Category("Ore", "Rock ore");
            var type = InspectorFields.Set(Assets.Create<ItemTypeSO>("Raw Item_Resources"), "_categories", new[] { wood, ore });
            var tab = InspectorFields.Set(Assets.Create<ItemTabDefinitionSO>("Tab"), "_types", new[] { type });
            InspectorFields.Set(tab, "_additionalCategories", new[] { ore });
            var group = InspectorFields.Set(Assets.Create<ItemCategoriesGroupSO>("Group"), "_categories", new[] { wood });
            // Tab categories list the additional categories first and then each type's categories,
            // and the repeated ore category is kept.
            Assert.Equal(new[] { ore, wood, ore }, tab.Categories);
            Assert.True(group.CheckCategory(wood) && !group.CheckCategory(ore));
            // With an empty localized string, the name comes from the asset name Dry_Wood
            // Category, and LocalizedName falls back to that name.
            Assert.Equal(("Dry Wood", "Dry Wood", "Rock ore"), (wood.Name, wood.LocalizedName, ore.LocalizedName));
            Assert.Equal("Cordage", Assets.Category("Cordage").LocalizedName);
            // The type asset named Raw Item_Resources is shown as Raw Resources.
            Assert.Equal("Raw Resources", type.ElementName);
        }

        [Fact]
        public void UtilsSumStacksAndCopyModifiers()
        {
            var scheme = Scheme();
            var stacks = new[] { new ItemStack(null, scheme.CreateEntityInstance(null, 0), 2), new ItemStack(null, scheme.CreateEntityInstance(null, 0), 3) };
            // Stack amounts are added up (2 + 3 = 5), and a null list counts as 0.
            Assert.Equal((5, 0), (ItemsUtils.GetAmountFromStacks(stacks), ItemsUtils.GetAmountFromStacks(null)));
            var source = new StatModifiersReference { Stat = Assets.Create<StatisticDefinitionSO>("Health") };
            source.AddModifiers(new[] { new StatisticModifier(5, true) });
            // The copy is deep: adding to the copy leaves the source with one modifier, and the
            // copied modifier is a separate object with the same value and flag.
            var copy = ItemsUtils.CopyStatModifiers(new[] { source })[0];
            copy.AddModifiers(new[] { new StatisticModifier(1, false) });
            Assert.Equal((source.Stat, 5f, true, 1), (copy.Stat, copy.Modifiers[0].Value, copy.Modifiers[0].IsPercentage, source.Modifiers.Length));
            Assert.NotSame(source.Modifiers[0], copy.Modifiers[0]);
        }
    }
}
