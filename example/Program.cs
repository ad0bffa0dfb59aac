/*
 * Builds a small item catalogue in code (a tool, a perishable apple, the rotten-food scheme, and a
 * strength potion whose buffer carries an effect), starts a scene with it and walks through the
 * module's jobs, printing each outcome to the console. Main runs its sections in order, and they
 * share state: the first scene and its project feed the buffer, perishing and UI sections, and the
 * stacks built for the list panel are reused by the amount picker. The helpers below Main build UI
 * object trees by hand and fill serialized fields through InspectorFields, so the panel and picker
 * get the references a scene file would give them. Clock reads the scene's date-time manager so
 * each perish message carries the game minute.
 */
using System;
using System.Linq;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Effects.Data;
using ElleLia.Core.Effects.Logic;
using ElleLia.Core.Save.Logic;
using ElleLia.Core.UI.Data;
using ElleLia.Core.UI.Logic;
using ElleLia.VF.Achievements.Logic;
using ElleLia.VF.Items;
using ElleLia.VF.Items.Data;
using ElleLia.VF.Items.Inventory.Presentation;
using ElleLia.VF.Items.Logic;
using ElleLia.VF.Items.Presentation;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ElleLia.Example
{
    /// <summary>
    /// The start: does the host's part as the engine would. It makes the assets in code, starts
    /// the scene through the installers and runs the module's jobs, printing what they do.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Panel's Food and Tools tabs filter by these same category assets, so Main must set them
        /// before Panel runs.
        /// </summary>
        static ItemCategorySO _food;
        static ItemCategorySO _tools;

        public static void Main()
        {
            // Food is made without a localized name and Tools with one, so both branches of
            // Assets.Category are used.
            _food = Assets.Category("Food");
            _tools = Assets.Category("Tools", "Tools");

            // IDs 101 to 103 are the element IDs that the first half of a UlongID looks up later;
            // weight and base value go into the scheme's data.
            var hammer = Assets.Scheme<MiscellaneousSchemeSO>(101, "Hammer", _tools, 2.349f, 40);
            // Perishable gives the apple's scheme a perish add-on set to two days and returns the
            // same scheme.
            var apple = Assets.Perishable(Assets.Scheme<MiscellaneousSchemeSO>(102, "Apple", _food, 0.2f, 3), 2);
            // This scheme takes its ID from the constant that PerishItemAddonData names for rotten
            // food, and it goes into the database with the others.
            var rotten = Assets.Scheme<MiscellaneousSchemeSO>(PerishItemAddonData.ROTTEN_FOOD_ITEM_ID, "Rotten Food", _food, 0.2f, 0);
            var potion = Assets.Scheme<BufferSchemeSO>(103, "Strength Potion", _food, 0.5f, 25);
            var strength = Assets.Create<EffectDefinitionSO>("Strength_Effect");
            var effect = new EffectWithParameters(strength);
            // The buffer section later prints the strength and minutes that reach the player, to
            // be compared with these 10 and 60.
            effect.SetParameters(new StrengthParameters(10f));
            effect.SetConditions(new ICondition[] { new DurationCondition(60f) });
            InspectorFields.Set(potion.BufferData, "_bufferEffect", new[] { effect });
            // The section on buffer use reads this event's name back and asks whether it is
            // playing on the player's GameObject.
            InspectorFields.Set(potion.BufferData, "_useEvent", new AK.Wwise.Event { Name = "Play_Drink" });

            // No upgrade types are passed, so Registers builds the upgrades register from an empty
            // array and its dictionary is empty.
            var database = Assets.Database(new ItemSchemeSO[] { hammer, apple, rotten, potion });
            var config = Assets.Create<ItemsSceneConfigSO>("Items_Scene_Config");

            Console.WriteLine("== Items created from the database by ID");
            // The project created here holds the database and, after StartScene returns, the
            // player that later sections use.
            var scene = Assets.StartScene(database, config, out ProjectContainer project);
            // The first half picks the scheme and the second holds the params; ToHex prints 101,0
            // as 0000006500000000 and 103,7 as 0000006700000007.
            foreach (var id in new[] { new UlongID(101, 0), new UlongID(103, 7) })
            {
                Item item = database.CreateEntityInstance(scene, id);
                Console.WriteLine($"{id.ToHex()}: {item.Name}, {item.ItemCategory.LocalizedName}, weight {item.Weight}, value {item.GetValue()}");
            }

            Console.WriteLine("== Items scene start");
            // Passing true makes the lookup throw KeyNotFoundException if the installers bound no
            // IItemsSceneManager, instead of returning null.
            var itemsManager = scene.GetElement<IItemsSceneManager>(true);
            Console.WriteLine($"IItemsSceneManager: {itemsManager.GetType().Name}, database {itemsManager.Database.name}, config {itemsManager.Config.name}");
            Console.WriteLine("A database with a null slot and a scheme without a name:");
            // With an empty name the asset is called "_Scheme", since the empty string gets only
            // the suffix.
            var nameless = Assets.Scheme<MiscellaneousSchemeSO>(104, "", _tools, 1f, 1);
            // GetElementByID skips the null slot; this second scene's project is thrown away
            // through the discard.
            Assets.StartScene(Assets.Database(new ItemSchemeSO[] { hammer, null, nameless }), config, out _);

            Console.WriteLine("== Buffer use and the has-items-effects achievement");
            // The achievement is set to watch the potion scheme only.
            var achievementScheme = InspectorFields.Set(Assets.Create<HasItemsEffectsAchievementsSchemeSO>("Has_Items_Effects_Achievement_Scheme"), "_items", new[] { potion });
            var achievement = achievementScheme.CreateController(new AchievementControllerArgs(scene, achievementScheme));
            // Params 0 here; the cast assumes a BufferSchemeSO makes a BufferItem.
            var buffer = (BufferItem)potion.CreateEntityInstance(scene, 0);
            // Both the strength and duration classes multiply by their modifier, so a 1.5 applied
            // to them would turn 10 and 60 into 15 and 90.
            buffer.OnGetEffectsModifier += () => 1.5f;
            // Interpolation evaluates left to right, so IsUnlocked is read before Use runs.
            Console.WriteLine($"unlocked before use: {achievement.IsUnlocked}; use: {buffer.Use(project.Player)}");
            // The cast to the concrete manager is needed because GetEffects is not on
            // IEffectsSceneManager.
            var effects = (EffectsSceneManager)scene.GetElement<IEffectsSceneManager>(true);
            // GetEffects returns an empty array for a container with no effects, so nothing is
            // printed then.
            foreach (EffectData data in effects.GetEffects(project.Player))
                Console.WriteLine($"effect {data.Definition.name}: strength {((StrengthParameters)data.Parameters).Strength}, minutes {((DurationCondition)data.Conditions[0]).Minutes}");
            Console.WriteLine($"sound {potion.BufferData.UseEvent.Name} playing on player: {potion.BufferData.UseEvent.IsPlayingOn(project.Player.GameObject)}; unlocked: {achievement.IsUnlocked}");

            Console.WriteLine("== Perishing and save/load");
            // A stack of four apples, made from scheme 102 with params 0.
            var food = new ItemStack(scene, database.CreateEntityInstance(scene, new UlongID(102, 0)), 4);
            // The handler gets a pair: the stack that perished and the database element it turned
            // into.
            food.GetAddon<PerishItemStackAddonController>().OnStackPerish += p => Console.WriteLine($"minute {Clock(scene)}: {p.Item1.Item.Name} x{p.Item1.Amount} perished into {p.Item2.ElementName}");
            // The message printed after saving counts this frame as one of the apple's two days.
            PlayerLoop.Frame(1440f);
            var register = new SaveRegister();
            // The stack writes into the register first, and only then is the register saved and
            // the stack destroyed.
            food.Save(register, database);
            register.Save();
            food.OnDestroy();
            Console.WriteLine($"minute {Clock(scene)}: saved {food.Item.Name} x{food.Amount} with one day left");
            // This time passes while no apple stack exists.
            PlayerLoop.Frame(500f);
            // The callback is handed over before register.Load runs; food still refers to the
            // destroyed stack, whose item GUID is compared with the loaded one.
            ItemStack.CreateAndLoad(register, scene, database, loaded =>
            {
                Console.WriteLine($"minute {Clock(scene)}: loaded {loaded.Item.Name} x{loaded.Amount}, GUID kept: {loaded.Item.GUID == food.Item.GUID}");
                loaded.GetAddon<PerishItemStackAddonController>().OnStackPerish += p => Console.WriteLine($"minute {Clock(scene)}: loaded {p.Item1.Item.Name} perished into {p.Item2.ElementName}");
            });
            register.Load();
            // Three more frames of 720, after the 1440 and 500 before them.
            for (int i = 0; i < 3; i++)
                PlayerLoop.Frame(720f);

            Console.WriteLine("== Item list panel");
            // Hammer x1, potion x5 and apple x2, reused by the amount picker below.
            var stacks = new[]
            {
                new ItemStack(scene, database.CreateEntityInstance(scene, new UlongID(101, 0)), 1),
                new ItemStack(scene, database.CreateEntityInstance(scene, new UlongID(103, 0)), 5),
                new ItemStack(scene, database.CreateEntityInstance(scene, new UlongID(102, 0)), 2),
            };
            var panel = Panel(scene, out Transform slots, out Transform labels);
            panel.SetStacks(stacks);
            panel.Open();
            PrintSlots("opened, by name", slots);
            // Labels were created in Enum.GetValues order, so casting the enum value to a child
            // index finds the Amount label only while its values run 0, 1, 2 in declaration order.
            labels.GetChild((int)ItemSortingType.Amount).GetComponent<ItemSortingLabelRef>().Button.onClick.Invoke();
            PrintSlots("sorted by amount", slots);
            // Tabs were created All, Food, Tools, so index 2 is expected to be Tools.
            panel.Tabs[2].GetComponent<Button>().onClick.Invoke();
            PrintSlots("tab Tools", slots);
            panel.Close();

            Console.WriteLine("== Amount picker");
            var picker = AmountPicker(out AmountBoxReferences references);
            picker.OnConfirm += () => Console.WriteLine($"confirmed {picker.Value}");
            // stacks[1] is the stack of five potions.
            picker.Open(stacks[1], 4);
            references.AddArrow.onClick.Invoke();
            references.AddArrow.onClick.Invoke();
            Console.WriteLine($"{references.CurrentAmount.text}: value {references.ItemValue.text}, weight {references.ItemWeight.text}");
            references.AcceptButton.onClick.Invoke();
            picker.Close();
        }

        /// <summary>
        /// Throws if the scene has no date-time manager.
        /// </summary>
        static ulong Clock(ISceneContainer p_scene) => p_scene.GetElement<ElleLia.VF.DateTime.Logic.IDateTimeSceneManager>(true).Day.TotalGameMinutes;

        /// <summary>
        /// RectTransform is put first in the component list so every UI object has one; a null
        /// parent leaves the object at the root.
        /// </summary>
        static GameObject UiObject(string p_name, Transform p_parent, params Type[] p_components)
        {
            var gameObject = new GameObject(p_name, p_components.Prepend(typeof(RectTransform)).ToArray());
            gameObject.transform.SetParent(p_parent);
            return gameObject;
        }

        static T Ui<T>(string p_name, Transform p_parent) where T : Component => UiObject(p_name, p_parent, typeof(T)).GetComponent<T>();

        /// <summary>
        /// The element gets its own new child object; the runtime template stays null unless one is
        /// passed.
        /// </summary>
        static UiElement Element(Transform p_parent, string p_name, GameObject p_template = null)
        {
            var element = new UiElement();
            InspectorFields.Set(element, "_transform", UiObject(p_name, p_parent).transform);
            return InspectorFields.Set(element, "_runtimeTemplate", p_template);
        }

        /// <summary>
        /// The item list panel's objects as its scene holds them: tabs, slots, sorting labels,
        /// the scroll view and the info texts.
        /// </summary>
        static ItemStacksListUIController Panel(ISceneContainer p_scene, out Transform p_slots, out Transform p_labels)
        {
            new GameObject("EventSystem", typeof(EventSystem));
            new GameObject("Main Camera", typeof(Camera));
            var root = new GameObject("Item_List_Panel", typeof(RectTransform));
            // Unity runs Awake and OnEnable on an inactive object's components only once it is
            // activated, so the panel stays inactive until all its fields are set.
            root.SetActive(false);
            var panel = root.AddComponent<ItemStacksListUIController>();

            // The template has no parent and is inactive, so it never shows as a slot itself.
            var template = UiObject("Slot", null, typeof(ItemStackSlot), typeof(Button));
            template.SetActive(false);
            InspectorFields.Set(template.GetComponent<ItemStackSlot>(), "_icon", Ui<Image>("Icon", template.transform));

            // Six elements: tabs go under 1, slots under 2 (the only one with the template, and
            // the scroll content), sorting labels under 5.
            var elements = Enumerable.Range(0, 6).Select(i => Element(root.transform, $"Element_{i}", i == 2 ? template : null)).ToArray();
            InspectorFields.Set(panel.PanelReferences, "_panelElements", elements);
            foreach ((string name, bool all, ItemCategorySO category) in new[] { ("All", true, null), ("Food", false, _food), ("Tools", false, _tools) })
            {
                var tab = UiObject(name, elements[1].Transform, typeof(ItemTab)).GetComponent<ItemTab>();
                InspectorFields.Set(tab, "_all", all);
                // With no item types, the Food and Tools tabs rely on their additional category,
                // and All on its flag.
                InspectorFields.Set(tab, "_types", Array.Empty<ItemTypeSO>());
                InspectorFields.Set(tab, "_additionalCategories", category == null ? Array.Empty<ItemCategorySO>() : new[] { category });
                InspectorFields.Set(tab, "_selection", UiObject("Selection", tab.transform));
            }
            foreach (ItemSortingType sorting in Enum.GetValues<ItemSortingType>())
            {
                var label = Ui<ItemSortingLabelRef>(sorting.ToString(), elements[5].Transform);
                InspectorFields.Set(label, "_sorting", sorting);
                InspectorFields.Set(label, "_button", label.gameObject.AddComponent<Button>());
                InspectorFields.Set(label, "_arrow", UiObject("Arrow", label.transform).transform);
            }

            var scrollRect = Ui<ScrollRect>("Scroll_View", root.transform);
            scrollRect.content = elements[2].Transform;
            InspectorFields.Set(panel, "_data", new ItemListUIData { ScrollSensitivity = 1f, DragOptions = new DragOptions { DraggedAlpha = 0.6f } });
            InspectorFields.Set(panel, "_scrollRect", scrollRect);
            InspectorFields.Set(panel, "_scrollRectBackground", Ui<Image>("Scroll_Background", root.transform));
            foreach (string field in new[] { "_previousTabButton", "_nextTabButton" })
                InspectorFields.Set(panel, field, Ui<Button>(field, root.transform));
            foreach (string field in new[] { "_itemInfoMainGroup", "_itemInfoDurabilityGroup" })
                InspectorFields.Set(panel, field, Ui<CanvasGroup>(field, root.transform));
            foreach (string field in new[] { "_silverText", "_weightText", "_itemInfoTitle", "_itemInfoDescription", "_itemInfoType", "_itemInfoWeight", "_itemInfoValue", "_itemInfoDurability" })
                InspectorFields.Set(panel, field, Ui<TextMeshProUGUI>(field, root.transform));
            InspectorFields.Set(panel, "_itemInfoIcon", Ui<Image>("Info_Icon", root.transform));

            // Activated, initialized with the scene, then closed, so the panel starts hidden until
            // Open.
            root.SetActive(true);
            panel.Initialize(p_scene);
            panel.Close();
            p_slots = elements[2].Transform;
            p_labels = elements[5].Transform;
            return panel;
        }

        static void PrintSlots(string p_title, Transform p_slots)
        {
            // Only active children count, and each one is expected to carry an ItemSlot with a
            // stack.
            var shown = Enumerable.Range(0, p_slots.childCount).Select(p_slots.GetChild).Where(x => x.gameObject.activeSelf)
                .Select(x => x.GetComponent<ItemSlot>().ItemStack).Select(x => $"{x.Item.Name} x{x.Amount}");
            Console.WriteLine($"{p_title}: {string.Join(", ", shown)}");
        }

        static AmountBox AmountPicker(out AmountBoxReferences p_references)
        {
            // A null parent leaves the amount box at the root.
            var element = Element(null, "Amount_Box");
            var box = Ui<AmountBoxReferences>("Amount_Box_References", element.Transform);
            foreach (string field in new[] { "_acceptButton", "_cancelButton", "_removeArrow", "_addArrow" })
                InspectorFields.Set(box, field, Ui<Button>(field, box.transform));
            foreach (string field in new[] { "_itemName", "_itemWeight", "_itemValue", "_currentValue" })
                InspectorFields.Set(box, field, Ui<TextMeshProUGUI>(field, box.transform));
            InspectorFields.Set(box, "_itemIcon", Ui<Image>("Icon", box.transform));
            InspectorFields.Set(box, "_valueSlider", Ui<Slider>("Slider", box.transform));
            p_references = box;
            // All four audio entries are null.
            return new AmountBox(element, new AmountBoxAudioData(null, null, null, null));
        }
    }
}
