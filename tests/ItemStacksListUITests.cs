/*
 * Drives the item stacks list panel built by PanelBuilder through clicks, pointer events, mouse
 * input and locale changes. Tests cover the default name order and totals, tab filtering and arrow
 * cycling, sort toggling, and hover info and clicks. They also cover drag and drop, category
 * restrictions applied on reopening, wheel scrolling and cleanup on Close. Each test owns its
 * builder, and disposing the builder destroys the objects and resets the locale.
 */
using ElleLia.VF.Items.Data;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;
using Xunit;

namespace ElleLia.VF.Items.Tests
{
    public class ItemStacksListUITests
    {
        /// <summary>
        /// The four stack names in ascending order, which is the order a fresh opening is expected
        /// to show.
        /// </summary>
        private static readonly string[] _byName = { "Apple", "Candle", "Dagger", "Rope" };

        private static PointerEventData Pointer(PointerEventData.InputButton p_button = default) => new(EventSystem.current) { button = p_button };

        /// <summary>
        /// Puts the mouse at the given x with y at 50, scrolls by 120 and runs one frame. The
        /// background covers x 0..100, and another rect covers x 100..200.
        /// </summary>
        private static void Wheel(float p_x)
        {
            Mouse.current.position.Set(new Vector2(p_x, 50));
            Mouse.current.scroll.Set(new Vector2(0, 120));
            PlayerLoop.Frame(0);
        }

        [Fact]
        public void OpeningListsEveryStackByNameWithTotals()
        {
            using var builder = new PanelBuilder();

            Assert.Equal(_byName, builder.Shown());
            Assert.Equal(0, builder.Tab);
            // The silver and weight totals are the sums of value × amount and weight × amount: 30
            // + 20 + 16 + 12 = 78 and 2 + 4 + 6 + 6 = 18.
            Assert.Equal(new[] { "78", "18" }, builder.Texts[5..7]);
            // The info stays hidden until a slot is hovered.
            Assert.Equal(0f, builder.MainGroup.alpha);
        }

        [Fact]
        public void TabsFilterSlotsAndArrowsCycleUsableTabs()
        {
            using var builder = new PanelBuilder();

            // Tab 2 holds category B through its type, so only Rope and Candle remain. Next from
            // the last tab wraps around to 0.
            builder.ClickTab(2);
            Assert.Equal(new[] { "Candle", "Rope" }, builder.Shown());
            builder.Next.onClick.Invoke();
            Assert.Equal(0, builder.Tab);

            // A tab whose button is not interactable is skipped by both arrows, and both arrows
            // wrap around.
            builder.Panel.Tabs[1].GetComponent<UnityEngine.UI.Button>().interactable = false;
            builder.Next.onClick.Invoke();
            Assert.Equal(2, builder.Tab);
            builder.Previous.onClick.Invoke();
            Assert.Equal(0, builder.Tab);
            builder.Previous.onClick.Invoke();
            Assert.Equal(2, builder.Tab);
        }

        [Fact]
        public void ASortPressedTwiceFlipsDirection()
        {
            using var builder = new PanelBuilder();

            // The first press sorts by amount from the largest (Candle 6, Apple 4, Rope 2, Dagger
            // 1). The second press reverses the order and flips the label's arrow.
            builder.Press(ItemSortingType.Amount);
            Assert.Equal(new[] { "Candle", "Apple", "Rope", "Dagger" }, builder.Shown());
            builder.Press(ItemSortingType.Amount);
            Assert.Equal(new[] { "Dagger", "Rope", "Apple", "Candle" }, builder.Shown());
            Assert.Equal(-1f, builder.Labels[1].Arrow.localScale.y);
        }

        [Fact]
        public void HoverFillsInfoExitEmptiesItClicksRaise()
        {
            using var builder = new PanelBuilder();
            var slot = builder.Slot("Dagger");
            int left = 0, right = 0;
            builder.Panel.OnSlotLeftClicked += () => left++;
            builder.Panel.OnSlotRightClicked += () => right++;

            slot.OnPointerEnter(Pointer());
            // Hovering fills the title, description, category localized name, weight and value,
            // and this item leaves the durability group hidden.
            Assert.Equal(new[] { "Dagger", "Dagger description", "Alpha", "2", "30" }, builder.Texts[..5]);
            Assert.Equal((1f, 0f), (builder.MainGroup.alpha, builder.DurabilityGroup.alpha));

            slot.OnPointerClick(Pointer());
            slot.OnPointerClick(Pointer(PointerEventData.InputButton.Right));
            Assert.Equal((1, 1), (left, right));

            slot.OnPointerExit(Pointer());
            Assert.Equal(0f, builder.MainGroup.alpha);
        }

        [Fact]
        public void DragTakesTheSelectedSlotAndIgnoresHover()
        {
            using var builder = new PanelBuilder();
            var slot = builder.Slot("Dagger");

            slot.OnPointerEnter(Pointer());
            // While a drag is under way, hovering another slot leaves the info hidden.
            slot.OnBeginDrag(Pointer());
            builder.Slot("Rope").OnPointerEnter(Pointer());
            Assert.True(builder.Panel.DragAndDropController.IsDragging);
            Assert.Equal(0f, builder.MainGroup.alpha);

            // The dragged slot follows the pointer once a frame has run.
            slot.OnDrag(new PointerEventData(EventSystem.current) { position = new Vector2(40, 50) });
            PlayerLoop.Frame(0);
            Assert.Equal(new Vector2(40, 50), slot.RectTransform.anchoredPosition);

            slot.OnEndDrag(Pointer());
            Assert.False(builder.Panel.DragAndDropController.IsDragging);
        }

        [Fact]
        public void RestrictionsHideTabsAndSlotsOnReopening()
        {
            using var builder = new PanelBuilder();

            // Restricting to A hides tab B and B's stacks after reopening, and the arrows then
            // cycle only through tabs 0 and 1.
            builder.Panel.SetUiCategoriesRestrictions(true, builder.CategoryA);
            builder.Reopen();
            Assert.Equal(new[] { true, true, false }, builder.TabsShown);
            Assert.Equal(new[] { "Apple", "Dagger" }, builder.Shown());
            builder.Next.onClick.Invoke();
            builder.Next.onClick.Invoke();
            Assert.Equal(0, builder.Tab);

            // Restricting with no categories leaves only the All tab and no slots. Lifting the
            // restriction restores every tab and stack.
            builder.Panel.SetUiCategoriesRestrictions(true);
            builder.Reopen();
            Assert.Equal(new[] { true, false, false }, builder.TabsShown);
            Assert.Empty(builder.Shown());

            builder.Panel.SetUiCategoriesRestrictions(false);
            builder.Reopen();
            Assert.Equal(new[] { true, true, true }, builder.TabsShown);
            Assert.Equal(_byName, builder.Shown());
        }

        [Fact]
        public void WheelScrollsOnlyOverTheBackground()
        {
            using var builder = new PanelBuilder();

            Wheel(50);
            // Only a pointer over the background scrolls the content; at x 150 the content stays
            // where it is.
            Assert.Equal(-24f, builder.Scroll.content.anchoredPosition.y);
            Wheel(150);
            Assert.Equal(-24f, builder.Scroll.content.anchoredPosition.y);
        }

        [Fact]
        public void LocaleChangeRereadsTheInfo()
        {
            using var builder = new PanelBuilder();
            var slot = builder.Slot("Dagger");
            slot.ItemStack.Item.LocalizedName["fr"] = "Dague";

            slot.OnPointerEnter(Pointer());
            // A locale change while a slot is hovered rereads the name. After the pointer leaves,
            // a locale change does not show the info again.
            LocalizationSettings.SelectedLocale = new Locale("fr");
            Assert.Equal("Dague", builder.Texts[0]);

            slot.OnPointerExit(Pointer());
            LocalizationSettings.SelectedLocale = new Locale("en");
            Assert.Equal(0f, builder.MainGroup.alpha);
        }

        [Fact]
        public void ClosingRemovesListenersAndOpeningResets()
        {
            using var builder = new PanelBuilder();
            builder.ClickTab(2);
            builder.Press(ItemSortingType.Name);

            // After Close, the arrows and the wheel do nothing. Open resets the tab and the sort,
            // so Next then moves to tab 1.
            builder.Panel.Close();
            builder.Next.onClick.Invoke();
            Wheel(50);
            Assert.Equal(2, builder.Tab);
            Assert.Equal(0f, builder.Scroll.content.anchoredPosition.y);

            builder.Panel.Open();
            Assert.Equal(_byName, builder.Shown());
            builder.Next.onClick.Invoke();
            Assert.Equal(1, builder.Tab);
        }
    }
}
