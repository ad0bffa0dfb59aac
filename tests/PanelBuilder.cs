/*
 * Builds a complete item stacks list panel from bare GameObjects for the UI tests. The constructor
 * creates four schemes in two categories, three tabs, a slot template, one sort label per sorting
 * type, a scroll view with a background, and the info texts. It writes them into the controller's
 * serialized fields, then initializes the controller, gives it stacks and opens it. Properties and
 * helpers read back the selected tab, visible tabs, info texts and shown slots, and press buttons.
 * Dispose destroys the whole tree under one root and resets the locale.
 */
using System;
using System.Linq;
using ElleLia.Core.UI.Data;
using ElleLia.Core.UI.Logic;
using ElleLia.VF.Items.Data;
using ElleLia.VF.Items.Inventory.Presentation;
using ElleLia.VF.Items.Presentation;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;
using UnityEngine.UI;

namespace ElleLia.VF.Items.Tests
{
    internal static class InspectorExtensions
    {
        /// <summary>
        /// Sets a named field and returns the target, so calls can be chained.
        /// </summary>
        public static T With<T>(this T p_target, string p_field, object p_value) where T : class => InspectorFields.Set(p_target, p_field, p_value);
    }

    // An opened item stacks panel with tabs All, A, B and two stacks of each category.
    internal sealed class PanelBuilder : IDisposable
    {
        /// <summary>
        /// The order matters: Texts returns these fields' texts in this order, so index 5 is silver
        /// and index 6 is weight.
        /// </summary>
        private static readonly string[] _textFields = { "_itemInfoTitle", "_itemInfoDescription", "_itemInfoType", "_itemInfoWeight", "_itemInfoValue", "_silverText", "_weightText", "_itemInfoDurability" };

        /// <summary>
        /// Every created object hangs under this root unless another parent is given, so destroying
        /// the root removes everything.
        /// </summary>
        private readonly GameObject _root = new("Root");
        private readonly TestScene _scene;
        private readonly TextMeshProUGUI[] _texts;
        private readonly RectTransform _slots;

        public PanelBuilder()
        {
            CategoryA = Assets.Category("A", "Alpha");
            var categoryB = Assets.Category("B", "Beta");
            // Each entry is name, weight, value and amount. The first two go to category A and the
            // rest to B, with ids 1 to 4.
            var specs = new[] { ("Dagger", 2, 30, 1), ("Apple", 1, 5, 4), ("Rope", 3, 8, 2), ("Candle", 1, 2, 6) };
            var schemes = specs.Select((x, i) => Assets.Scheme<MiscellaneousSchemeSO>((uint)i + 1, x.Item1, i < 2 ? CategoryA : categoryB, x.Item2, x.Item3)).ToArray();
            _scene = new TestScene(Assets.Database(schemes));

            Add<EventSystem>("Events");
            Add<Camera>("Camera");
            // The panel is created inactive while its fields are being written.
            Panel = Add<ItemStacksListUIController>("Panel", null, false);
            Transform panel = Panel.transform;

            var tabs = Add<RectTransform>("Tabs", panel);
            var noTypes = Array.Empty<ItemTypeSO>();
            // Tab 0 is All, tab 1 matches A through an additional category, and tab 2 matches B
            // through a type.
            AddTab(tabs, true, noTypes);
            AddTab(tabs, false, noTypes, CategoryA);
            AddTab(tabs, false, new[] { Assets.Create<ItemTypeSO>("B_Type").With("_categories", new[] { categoryB }) });

            _slots = Add<RectTransform>("Slots", panel);
            // The inactive slot template carries a Button and an icon Image, and slots are cloned
            // from it under Slots.
            var template = Add<ItemStackSlot>("Slot", _slots, false);
            template.gameObject.AddComponent<Button>();
            template.With("_icon", template.gameObject.AddComponent<Image>());

            var labels = Add<RectTransform>("Labels", panel);
            // There is one label per sorting type in enum order, so Press can index Labels by the
            // enum value.
            Labels = Enum.GetValues<ItemSortingType>().Select(x => AddLabel(labels, x)).ToArray();

            Scroll = Add<ScrollRect>("Scroll");
            Scroll.content = Add<RectTransform>("Content", Scroll.transform);
            // Background and Other occupy side-by-side 100 × 100 rects, which the wheel test uses
            // to aim the pointer.
            var background = Add<Image>("Background", Scroll.transform);
            ((RectTransform)background.transform).rect = new Rect(0, 0, 100, 100);
            Add<RectTransform>("Other").rect = new Rect(100, 0, 100, 100);

            // Only elements 1, 2 and 5 are bound: the tabs, the slots with their template, and the
            // sort labels.
            var elements = Enumerable.Range(0, 6).Select(_ => new UiElement()).ToArray();
            elements[1].With("_transform", tabs);
            elements[2].With("_transform", _slots).With("_runtimeTemplate", template.gameObject);
            elements[5].With("_transform", labels);
            Panel.With("_panelReferences", new PanelReferences().With("_panelElements", elements))
                .With("_data", new ItemListUIData { ScrollSensitivity = 2 })
                .With("_previousTabButton", Previous = Add<Button>("Previous", panel))
                .With("_nextTabButton", Next = Add<Button>("Next", panel))
                .With("_scrollRect", Scroll).With("_scrollRectBackground", background)
                .With("_itemInfoMainGroup", MainGroup = Add<CanvasGroup>("Info", panel))
                .With("_itemInfoDurabilityGroup", DurabilityGroup = Add<CanvasGroup>("Durability", panel))
                .With("_itemInfoIcon", Add<Image>("Icon", panel));
            _texts = _textFields.Select(x => Add<TextMeshProUGUI>(x, panel)).ToArray();
            for (var i = 0; i < _texts.Length; i++)
            {
                Panel.With(_textFields[i], _texts[i]);
            }

            // Initialize, SetStacks and Open run in this order, and each stack's amount is the
            // fourth value of its spec.
            Panel.Initialize(_scene.Scene);
            Panel.SetStacks(schemes.Select((x, i) => new ItemStack(_scene.Scene, x.CreateEntityInstance(_scene.Scene, 0), specs[i].Item4)).ToArray());
            Panel.Open();
        }

        public ItemStacksListUIController Panel { get; }
        public ItemCategorySO CategoryA { get; }
        public ItemSortingLabelRef[] Labels { get; }
        public ScrollRect Scroll { get; }
        public Button Previous { get; }
        public Button Next { get; }
        public CanvasGroup MainGroup { get; }
        public CanvasGroup DurabilityGroup { get; }

        /// <summary>
        /// The selected tab is the one whose Selection object is active; the result is −1 if no tab
        /// is selected.
        /// </summary>
        public int Tab => Array.FindIndex(Panel.Tabs, x => x.Selection.activeSelf);
        public bool[] TabsShown => Array.ConvertAll(Panel.Tabs, x => x.gameObject.activeSelf);
        public string[] Texts => Array.ConvertAll(_texts, x => x.text);
        /// <summary>
        /// Only active slots count, so the inactive template is left out.
        /// </summary>
        public string[] Shown() => _slots.GetComponentsInChildren<ItemStackSlot>().Select(x => x.ItemStack.Item.Name).ToArray();
        /// <summary>
        /// Includes inactive slots but skips the template, which has no stack.
        /// </summary>
        public ItemStackSlot Slot(string p_name) => _slots.GetComponentsInChildren<ItemStackSlot>(true).First(x => x.ItemStack?.Item.Name == p_name);
        public void Press(ItemSortingType p_sorting) => Labels[(int)p_sorting].Button.onClick.Invoke();
        public void ClickTab(int p_index) => Panel.Tabs[p_index].GetComponent<Button>().onClick.Invoke();

        public void Reopen()
        {
            Panel.Close();
            Panel.Open();
        }

        public void Dispose()
        {
            UnityEngine.Object.Destroy(_root);
            _scene.Dispose();
            // Resets the locale so that a test which changed it does not affect the next test.
            LocalizationSettings.SelectedLocale = new Locale("en");
        }

        private void AddTab(Transform p_parent, bool p_all, ItemTypeSO[] p_types, params ItemCategorySO[] p_categories)
        {
            var tab = Add<ItemTab>("Tab", p_parent);
            tab.With("_all", p_all).With("_types", p_types).With("_additionalCategories", p_categories)
                .With("_selection", Add<RectTransform>("Selection", tab.transform, false).gameObject);
        }

        private ItemSortingLabelRef AddLabel(Transform p_parent, ItemSortingType p_sorting)
        {
            var label = Add<ItemSortingLabelRef>(p_sorting.ToString(), p_parent);
            return label.With("_button", label.gameObject.AddComponent<Button>()).With("_arrow", Add<RectTransform>("Arrow", label.transform)).With("_sorting", p_sorting);
        }

        private T Add<T>(string p_name, Transform p_parent = null, bool p_active = true) where T : Component
        {
            var gameObject = new GameObject(p_name, typeof(RectTransform));
            gameObject.SetActive(p_active);
            gameObject.transform.SetParent(p_parent ?? _root.transform);
            // Each object is created with a RectTransform, so asking for one returns the existing
            // component instead of adding a second.
            return gameObject.GetComponent<T>() ?? gameObject.AddComponent<T>();
        }
    }
}
