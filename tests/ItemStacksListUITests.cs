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
        private static readonly string[] _byName = { "Apple", "Candle", "Dagger", "Rope" };

        private static PointerEventData Pointer(PointerEventData.InputButton p_button = default) => new(EventSystem.current) { button = p_button };

        private static void Wheel(float p_x)
        {
            Mouse.current.position.Set(new Vector2(p_x, 50));
            Mouse.current.scroll.Set(new Vector2(0, 120));
            PlayerLoop.Frame(0);
        }

        [Fact]
        public void OpeningListsEveryStackByNameWithTotals()
        {
            using var p = new PanelBuilder();

            Assert.Equal(_byName, p.Shown());
            Assert.Equal(0, p.Tab);
            Assert.Equal(new[] { "78", "18" }, p.Texts[5..7]);
            Assert.Equal(0f, p.MainGroup.alpha);
        }

        [Fact]
        public void TabsFilterSlotsAndArrowsCycleUsableTabs()
        {
            using var p = new PanelBuilder();

            p.ClickTab(2);
            Assert.Equal(new[] { "Candle", "Rope" }, p.Shown());
            p.Next.onClick.Invoke();
            Assert.Equal(0, p.Tab);

            p.Panel.Tabs[1].GetComponent<UnityEngine.UI.Button>().interactable = false;
            p.Next.onClick.Invoke();
            Assert.Equal(2, p.Tab);
            p.Previous.onClick.Invoke();
            Assert.Equal(0, p.Tab);
            p.Previous.onClick.Invoke();
            Assert.Equal(2, p.Tab);
        }

        [Fact]
        public void ASortPressedTwiceFlipsDirection()
        {
            using var p = new PanelBuilder();

            p.Press(ItemSortingType.Amount);
            Assert.Equal(new[] { "Candle", "Apple", "Rope", "Dagger" }, p.Shown());
            p.Press(ItemSortingType.Amount);
            Assert.Equal(new[] { "Dagger", "Rope", "Apple", "Candle" }, p.Shown());
            Assert.Equal(-1f, p.Labels[1].Arrow.localScale.y);
        }

        [Fact]
        public void HoverFillsInfoExitEmptiesItClicksRaise()
        {
            using var p = new PanelBuilder();
            var slot = p.Slot("Dagger");
            int left = 0, right = 0;
            p.Panel.OnSlotLeftClicked += () => left++;
            p.Panel.OnSlotRightClicked += () => right++;

            slot.OnPointerEnter(Pointer());
            Assert.Equal(new[] { "Dagger", "Dagger description", "Alpha", "2", "30" }, p.Texts[..5]);
            Assert.Equal((1f, 0f), (p.MainGroup.alpha, p.DurabilityGroup.alpha));

            slot.OnPointerClick(Pointer());
            slot.OnPointerClick(Pointer(PointerEventData.InputButton.Right));
            Assert.Equal((1, 1), (left, right));

            slot.OnPointerExit(Pointer());
            Assert.Equal(0f, p.MainGroup.alpha);
        }

        [Fact]
        public void DragTakesTheSelectedSlotAndIgnoresHover()
        {
            using var p = new PanelBuilder();
            var slot = p.Slot("Dagger");

            slot.OnPointerEnter(Pointer());
            slot.OnBeginDrag(Pointer());
            p.Slot("Rope").OnPointerEnter(Pointer());
            Assert.True(p.Panel.DragAndDropController.IsDragging);
            Assert.Equal(0f, p.MainGroup.alpha);

            slot.OnDrag(new PointerEventData(EventSystem.current) { position = new Vector2(40, 50) });
            PlayerLoop.Frame(0);
            Assert.Equal(new Vector2(40, 50), slot.RectTransform.anchoredPosition);

            slot.OnEndDrag(Pointer());
            Assert.False(p.Panel.DragAndDropController.IsDragging);
        }

        [Fact]
        public void RestrictionsHideTabsAndSlotsOnReopening()
        {
            using var p = new PanelBuilder();

            p.Panel.SetUiCategoriesRestrictions(true, p.CategoryA);
            p.Reopen();
            Assert.Equal(new[] { true, true, false }, p.TabsShown);
            Assert.Equal(new[] { "Apple", "Dagger" }, p.Shown());
            p.Next.onClick.Invoke();
            p.Next.onClick.Invoke();
            Assert.Equal(0, p.Tab);

            p.Panel.SetUiCategoriesRestrictions(true);
            p.Reopen();
            Assert.Equal(new[] { true, false, false }, p.TabsShown);
            Assert.Empty(p.Shown());

            p.Panel.SetUiCategoriesRestrictions(false);
            p.Reopen();
            Assert.Equal(new[] { true, true, true }, p.TabsShown);
            Assert.Equal(_byName, p.Shown());
        }

        [Fact]
        public void WheelScrollsOnlyOverTheBackground()
        {
            using var p = new PanelBuilder();

            Wheel(50);
            Assert.Equal(-24f, p.Scroll.content.anchoredPosition.y);
            Wheel(150);
            Assert.Equal(-24f, p.Scroll.content.anchoredPosition.y);
        }

        [Fact]
        public void LocaleChangeRereadsTheInfo()
        {
            using var p = new PanelBuilder();
            var slot = p.Slot("Dagger");
            slot.ItemStack.Item.LocalizedName["fr"] = "Dague";

            slot.OnPointerEnter(Pointer());
            LocalizationSettings.SelectedLocale = new Locale("fr");
            Assert.Equal("Dague", p.Texts[0]);

            slot.OnPointerExit(Pointer());
            LocalizationSettings.SelectedLocale = new Locale("en");
            Assert.Equal(0f, p.MainGroup.alpha);
        }

        [Fact]
        public void ClosingRemovesListenersAndOpeningResets()
        {
            using var p = new PanelBuilder();
            p.ClickTab(2);
            p.Press(ItemSortingType.Name);

            p.Panel.Close();
            p.Next.onClick.Invoke();
            Wheel(50);
            Assert.Equal(2, p.Tab);
            Assert.Equal(0f, p.Scroll.content.anchoredPosition.y);

            p.Panel.Open();
            Assert.Equal(_byName, p.Shown());
            p.Next.onClick.Invoke();
            Assert.Equal(1, p.Tab);
        }
    }
}
