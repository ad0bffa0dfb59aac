/*
 * Drives three item UI pieces through their public members with no prefabs or scenes: an amount
 * picker dialog, a tooltip that builds rows from a runtime template, and a torch behaviour.
 * Helpers create bare GameObjects, attach components and write them into serialized fields by name
 * through InspectorFields. Each test then presses buttons, moves sliders or toggles activity. It
 * checks texts, activity, event counts and sound posts, and destroys its objects at the end.
 */
using ElleLia.Core.UI.Data;
using ElleLia.VF.Items.Data;
using ElleLia.VF.Items.Logic;
using ElleLia.VF.Items.Presentation;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.VFX;
using Xunit;

namespace ElleLia.VF.Items.Tests
{
    public class ControlsTests
    {
        /// <summary>
        /// Adds a T to the owner's own GameObject and stores it in the owner's named serialized
        /// field, so several parts of one control share that object. The added part is returned for
        /// direct checks.
        /// </summary>
        private static T Part<T>(Component p_owner, string p_field) where T : Component
        {
            var part = p_owner.gameObject.AddComponent<T>();
            InspectorFields.Set(p_owner, p_field, part);
            return part;
        }

        /// <summary>
        /// Builds a UiElement bound to the root's RectTransform and, when one is given, to a
        /// template that rows are cloned from. The cast needs a root created with a RectTransform.
        /// Set returns its target, which lets the two calls nest.
        /// </summary>
        private static UiElement Element(GameObject p_root, GameObject p_template = null) =>
            InspectorFields.Set(InspectorFields.Set(new UiElement(), "_transform", (RectTransform)p_root.transform), "_runtimeTemplate", p_template);

        /// <summary>
        /// Builds an amount box for a stack of 7 Iron Ore (weight 2, value 10) with a cap of 5;
        /// only the confirm slot of the audio data is filled.
        /// </summary>
        private static (AmountBox, AmountBoxReferences) Picker(AK.Wwise.Event p_confirmSound = null)
        {
            var root = new GameObject("Box", typeof(RectTransform));
            // The root starts hidden, so the later assertion that it is active shows that Open is
            // what displays the box.
            root.SetActive(false);
            var refs = new GameObject("References").AddComponent<AmountBoxReferences>();
            refs.transform.SetParent(root.transform);
            foreach (string field in new[] { "_acceptButton", "_cancelButton", "_removeArrow", "_addArrow" })
                Part<Button>(refs, field);
            foreach (string field in new[] { "_itemName", "_itemWeight", "_itemValue", "_currentValue" })
                Part<TextMeshProUGUI>(refs, field);
            Part<Image>(refs, "_itemIcon");
            Part<Slider>(refs, "_valueSlider");
            var box = new AmountBox(Element(root), new AmountBoxAudioData(null, null, null, p_confirmSound));
            var scheme = Assets.Scheme<MiscellaneousSchemeSO>(1, "Iron Ore", Assets.Category("Ore"), 2f, 10);
            scheme.Data.Icon = new Sprite();
            // The second argument, 5, is below the stack's 7, which shows that the cap comes from
            // that argument rather than from the stack.
            box.Open(new ItemStack(null, scheme.CreateEntityInstance(null, 0), 7), 5);
            return (box, refs);
        }

        private static (string, string, string) Shown(AmountBoxReferences p_refs) =>
            (p_refs.CurrentAmount.text, p_refs.ItemValue.text, p_refs.ItemWeight.text);

        [Fact]
        public void AmountBox_PicksUpToLimitShowingTotalsAndConfirms()
        {
            var camera = new GameObject("Camera", typeof(Camera));
            var sound = new AK.Wwise.Event();
            var (box, refs) = Picker(sound);
            int confirmed = 0, cancelled = 0;
            box.OnConfirm += () => confirmed++;
            box.OnCancel += () => cancelled++;

            // Open starts at 1, so value and weight show the totals for one unit.
            Assert.Equal(("1/5", "10", "2"), Shown(refs));
            Assert.Equal("Iron Ore", refs.ItemName.text);
            Assert.NotNull(refs.ItemIcon.sprite);
            Assert.True(refs.transform.parent.gameObject.activeSelf);
            // Two presses move the value from 1 to 3. Totals scale per unit: 3 × 10 = 30 and 3 × 2
            // = 6.
            refs.AddArrow.onClick.Invoke();
            refs.AddArrow.onClick.Invoke();
            Assert.Equal(("3/5", "30", "6"), Shown(refs));
            // The slider maps the range 1..5 linearly: (3 − 1) / (5 − 1) = 0.5.
            Assert.Equal(0.5f, refs.ValueSlider.value);
            refs.AcceptButton.onClick.Invoke();
            refs.CancelButton.onClick.Invoke();
            // Accept and Cancel each raise their own event once, and the confirm sound is expected
            // to be playing on the camera object.
            Assert.Equal((1, 1, true), (confirmed, cancelled, sound.IsPlayingOn(camera)));
            Object.Destroy(refs.transform.parent.gameObject);
            Object.Destroy(camera);
        }

        [Fact]
        public void AmountBox_KeepsValueInRangeAndCloseDropsListeners()
        {
            var (box, refs) = Picker();
            int confirmed = 0;
            box.OnConfirm += () => confirmed++;

            // Pressing remove at the minimum of 1 has no effect.
            refs.RemoveArrow.onClick.Invoke();
            Assert.Equal((1, "1/5"), (box.Value, refs.CurrentAmount.text));
            // A slider value of 0.6 gives 1 + 0.6 × 4 = 3.4, which is read back as 3.
            refs.ValueSlider.value = 0.6f;
            Assert.Equal(3, box.Value);
            // At the slider's top end the value is the cap of 5, so the totals show 50 and 10.
            refs.ValueSlider.value = 1f;
            Assert.Equal(("5/5", "50", "10"), Shown(refs));
            // After Close, the arrow and accept clicks must change nothing: Value reads 1, no
            // confirmation is counted and the root is hidden.
            box.Close();
            refs.AddArrow.onClick.Invoke();
            refs.AcceptButton.onClick.Invoke();
            Assert.Equal((1, 0, false), (box.Value, confirmed, refs.transform.parent.gameObject.activeSelf));
            // Reopened with no cap for a stack of 1, the box is expected to show 1/1 at any slider
            // position.
            box.Open(new ItemStack(null, Assets.Scheme<MiscellaneousSchemeSO>(2, "Pebble", Assets.Category("Ore"), 1f, 1).CreateEntityInstance(null, 0), 1));
            refs.ValueSlider.value = 0.5f;
            Assert.Equal((1, "1/1"), (box.Value, refs.CurrentAmount.text));
            Object.Destroy(refs.transform.parent.gameObject);
        }

        [Fact]
        public void ItemsListTooltip_MakesAndDropsRowsAndTogglesTitle()
        {
            var tooltip = new GameObject("Tooltip").AddComponent<ItemsListTooltip>();
            var rows = new GameObject("Rows", typeof(RectTransform));
            rows.transform.SetParent(tooltip.transform);
            // The row template stays inactive, while rows cloned from it are expected to be
            // active.
            var template = new GameObject("Row", typeof(RectTransform));
            template.SetActive(false);
            var row = template.AddComponent<ItemsListTooltipElement>();
            Part<TextMeshProUGUI>(row, "_nameText");
            Part<TextMeshProUGUI>(row, "_valueText");
            Part<Image>(row, "_iconImage");
            InspectorFields.Set(tooltip, "_elements", Element(rows, template));
            var title = new GameObject("Title").AddComponent<TextMeshProUGUI>();
            title.transform.SetParent(tooltip.transform);
            InspectorFields.Set(tooltip, "_optionalTitle", title);

            // Each CreateElement call adds one row under Rows.
            ItemsListTooltipElement first = tooltip.CreateElement();
            ItemsListTooltipElement second = tooltip.CreateElement();
            // SetTexts takes the amount first and the name last. The name lands in the first text
            // part, and the amount goes to the second, wrapped in parentheses.
            first.SetTexts("3", new Sprite(), "Iron Ore");
            TextMeshProUGUI[] texts = first.GetComponentsInChildren<TextMeshProUGUI>();
            Assert.Equal((2, true, "Iron Ore", "(3)"), (rows.transform.childCount, first.gameObject.activeSelf, texts[0].text, texts[1].text));
            Assert.NotNull(first.GetComponent<Image>().sprite);
            // After the first row is removed the second row is child 0, so removal takes effect at
            // once.
            tooltip.RemoveElement(first);
            Assert.Same(second.transform, rows.transform.GetChild(0));
            tooltip.CreateElement();
            tooltip.RemoveElements();
            Assert.Equal(0, rows.transform.childCount);
            // An inactive title is hidden, and an active one shows the given text.
            tooltip.SetupTitle(false, "");
            Assert.False(title.gameObject.activeSelf);
            tooltip.SetupTitle(true, "Loot");
            Assert.Equal((true, "Loot"), (title.gameObject.activeSelf, title.text));
            Object.Destroy(tooltip.gameObject);
            // The template is not under the tooltip, so it has to be destroyed separately.
            Object.Destroy(template);
        }

        /// <summary>
        /// Builds a torch with a Fire child that carries a VisualEffect; the caller chooses the
        /// child's starting activity. The owner stays inactive while the component is added and its
        /// fields are set, and it is activated last. This way the torch's activation callbacks
        /// already see the burn flag and the sound.
        /// </summary>
        private static (TorchBehaviour, GameObject, AK.Wwise.Event) Torch(bool p_burnOnStart, bool p_fireActive = true)
        {
            var owner = new GameObject("Torch");
            owner.SetActive(false);
            var fire = new GameObject("Fire", typeof(VisualEffect));
            fire.transform.SetParent(owner.transform);
            fire.SetActive(p_fireActive);
            var sound = new AK.Wwise.Event();
            var torch = owner.AddComponent<TorchBehaviour>();
            InspectorFields.Set(InspectorFields.Set(torch, "_burnOnStart", p_burnOnStart), "_torchFireSFX", sound);
            owner.SetActive(true);
            return (torch, fire, sound);
        }

        [Fact]
        public void Torch_BurningOnStartIsLitWhileEnabled()
        {
            var (torch, fire, sound) = Torch(true);
            GameObject owner = torch.gameObject;

            torch.Burn();
            // Burn-on-start combined with an explicit Burn still posts the sound only once.
            Assert.Equal((true, true, 1), (fire.activeSelf, sound.IsPlayingOn(owner), sound.PostCount));
            // Disabling the owner puts the fire out and stops the sound, and enabling it restores
            // both.
            owner.SetActive(false);
            Assert.Equal((false, false), (fire.activeSelf, sound.IsPlayingOn(owner)));
            owner.SetActive(true);
            Assert.Equal((true, true), (fire.activeSelf, sound.IsPlayingOn(owner)));
            Object.Destroy(owner);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void Torch_WithoutBurnOnStartStaysOutUntilLitThenRelights(bool p_fireActive)
        {
            var (torch, fire, sound) = Torch(false, p_fireActive);
            GameObject owner = torch.gameObject;

            // Without burn-on-start the fire is off after activation, even when the Fire child
            // began active, and nothing has been posted.
            Assert.Equal((false, false, 0), (fire.activeSelf, sound.IsPlayingOn(owner), sound.PostCount));
            torch.Burn();
            Assert.Equal((true, true), (fire.activeSelf, sound.IsPlayingOn(owner)));
            // Once lit, the torch relights after a disable and enable cycle.
            owner.SetActive(false);
            owner.SetActive(true);
            Assert.Equal((true, true), (fire.activeSelf, sound.IsPlayingOn(owner)));
            Object.Destroy(owner);
        }
    }
}
