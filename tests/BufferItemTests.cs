/*
 * Tests for buffer items: each one builds buffer schemes from named effect definitions with a
 * strength and optional duration conditions, and writes them into private scheme fields through
 * InspectorFields. It then runs them in a TestScene built from an item database. Items are created
 * from a scheme and used on the scene's player or on a bare object container, and the effects
 * scene manager is read back to see what was added. The tests cover how use scales effects by the
 * summed modifiers, when use adds nothing, when a used-out item is exposed, and when an
 * achievement over buffer items unlocks.
 */
using System.Linq;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Effects.Data;
using ElleLia.Core.Effects.Logic;
using ElleLia.VF.Achievements.Logic;
using ElleLia.VF.Items.Data;
using ElleLia.VF.Items.Logic;
using UnityEngine;
using Xunit;

namespace ElleLia.VF.Items.Tests
{
    public class BufferItemTests
    {
        private static EffectWithParameters Effect(string p_name, float p_strength, params ICondition[] p_conditions)
        {
            var effect = new EffectWithParameters(Assets.Create<EffectDefinitionSO>(p_name));
            effect.SetParameters(new StrengthParameters(p_strength));
            effect.SetConditions(p_conditions);
            return effect;
        }

        private static BufferSchemeSO Buffer(uint p_id, params EffectWithParameters[] p_effects)
        {
            var scheme = Assets.Scheme<BufferSchemeSO>(p_id, "Buffer " + p_id, Assets.Category("Potion"));
            InspectorFields.Set(scheme.BufferData, "_bufferEffect", p_effects);
            InspectorFields.Set(scheme.BufferData, "_useEvent", new AK.Wwise.Event());
            return scheme;
        }

        [Fact]
        public void UseAddsScaledCopiesOfEffectsAndPlaysSound()
        {
            var scheme = Buffer(1, Effect("Strong", 10f), Effect("Timed", 2f, new DurationCondition(60f)));
            using var scene = new TestScene(Assets.Database(new ItemSchemeSO[] { scheme }));
            var item = (BufferItem)scheme.CreateEntityInstance(scene.Scene, 0);
            // The two modifiers add up to 1.7 (1.2 + 0.5): strength 10 becomes 17, strength 2
            // becomes 3.4, and the 60-minute condition becomes 102 minutes, as asserted below.
            item.OnGetEffectsModifier += () => 1.2f;
            item.OnGetEffectsModifier += () => 0.5f;

            Assert.True(item.Use(scene.Player));

            var added = ((EffectsSceneManager)scene.Get<IEffectsSceneManager>()).GetEffects(scene.Player);
            Assert.Equal(scheme.BufferData.BufferEffects.Select(x => x.Definition), added.Select(x => x.Definition));
            Assert.Equal(17f, ((StrengthParameters)added[0].Parameters).Strength, 3);
            Assert.Equal(3.4f, ((StrengthParameters)added[1].Parameters).Strength, 3);
            Assert.Equal(102f, ((DurationCondition)added[1].Conditions.Single()).Minutes, 3);
            // The scheme's own effects keep 10 and 60, so Use scales copies and leaves the
            // scheme's effects as they were.
            Assert.Equal(10f, ((StrengthParameters)scheme.BufferData.BufferEffects[0].Parameters).Strength);
            Assert.Equal(60f, ((DurationCondition)scheme.BufferData.BufferEffects[1].Conditions[0]).Minutes);
            Assert.True(scheme.BufferData.UseEvent.IsPlayingOn(scene.Player.GameObject));
        }

        [Fact]
        public void UseWithoutStatisticsOrUsageAddsNothing()
        {
            var scheme = Buffer(1, Effect("Strong", 10f));
            using var scene = new TestScene(Assets.Database(new ItemSchemeSO[] { scheme }));
            var effects = (EffectsSceneManager)scene.Get<IEffectsSceneManager>();
            var item = (BufferItem)scheme.CreateEntityInstance(scene.Scene, 0);
            var stranger = new ObjectContainer(scene.Scene, new GameObject("Stranger"));

            // Use still returns true for a bare container, but no effects land on it. The single
            // PostCount below shows that only one of this call and the zero-usage call posts the
            // sound.
            Assert.True(item.Use(stranger));
            Assert.Empty(effects.GetEffects(stranger));
            item.UsageValue = 0;
            Assert.False(item.Use(scene.Player));
            Assert.Empty(effects.GetEffects(scene.Player));
            Assert.Equal(1, scheme.BufferData.UseEvent.PostCount);
        }

        [Fact]
        public void UsedOutItemOnlyForDurability()
        {
            var scheme = Buffer(1);
            var usedOut = Buffer(2);
            // The used-out item is exposed only under Durability usage; under Infinity it reads as
            // null even though the field is set.
            InspectorFields.Set(InspectorFields.Set(scheme.BufferData, "_usedOutItem", usedOut), "_usageType", UsageType.Infinity);
            Assert.Null(scheme.BufferData.UsedOutItem);
            InspectorFields.Set(scheme.BufferData, "_usageType", UsageType.Durability);
            Assert.Same(usedOut, scheme.BufferData.UsedOutItem);
        }

        [Fact]
        public void AchievementUnlocksWhenPlayerHasEveryConditionalEffect()
        {
            var first = Buffer(1, Effect("Strong", 1f), Effect("Timed", 1f, new DurationCondition(5f)));
            var second = Buffer(2, Effect("Other", 1f, new DurationCondition(5f)));
            using var scene = new TestScene(Assets.Database(new ItemSchemeSO[] { first, second }));
            var effects = scene.Get<IEffectsSceneManager>();
            var stranger = new ObjectContainer(scene.Scene, new GameObject("Stranger"));
            var scheme = InspectorFields.Set(Assets.Create<HasItemsEffectsAchievementsSchemeSO>("Achievement"), "_items", new[] { first, second });
            var achievement = scheme.CreateController(new AchievementControllerArgs(scene.Scene, scheme));
            void Add(IObjectContainer p_target, EffectWithParameters p_effect) => effects.AddEffect(p_target, p_effect.Conditions, p_effect.Definition, p_effect.Parameters);

            // The player gets only the timed effect of the first buffer. The unconditioned Strong
            // effect is never added, so it is not required, and the effect on the stranger does
            // not count toward unlocking.
            Add(scene.Player, first.BufferData.BufferEffects[1]);
            Assert.False(achievement.IsUnlocked);
            Add(stranger, second.BufferData.BufferEffects[0]);
            Assert.False(achievement.IsUnlocked);
            Add(scene.Player, second.BufferData.BufferEffects[0]);
            Assert.True(achievement.IsUnlocked);
        }
    }
}
