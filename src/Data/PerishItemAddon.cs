/*
 * Makes item stacks perish after a set number of in-game days. The inspector pairs the data with
 * the controller type, and each controller is bound to one stack. The controller schedules a timer
 * with the scene's date-time manager, keyed to itself, and when the timer fires it marks itself
 * perished and raises OnStackPerish with the stack and the scheme found under ROTTEN_FOOD_ITEM_ID.
 * Copies, merges and loads clear or create timers so that each unperished controller has its own
 * timer. The saved perish time is stored relative to the current game minute.
 */
using System;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Save.Data;
using ElleLia.Core.Save.Logic;
using ElleLia.VF.DateTime.Logic;
using UnityEngine;


namespace ElleLia.VF.Items.Data
{
    [Serializable]
    public class PerishItemAddonData : BaseItemAddonData
    {
        public const uint ROTTEN_FOOD_ITEM_ID = 393277U;
        
        public int DaysToPerish => _daysToPerish;

        [SerializeField] int _daysToPerish;
    }

    [Serializable]
    public class PerishItemAddon : ItemAddonInspector<PerishItemStackAddonController, PerishItemAddonData>
    {
    }

    public class PerishItemStackAddonController : IItemStackAddonController
    {
        /// <summary>
        /// Listeners receive the stack and the replacement scheme; the controller itself does not
        /// change the stack.
        /// </summary>
        public event Action<ValueTuple<ItemStack, ItemSchemeSO>> OnStackPerish;
        
        ISceneContainer _sceneContainer;
        ItemStack _stack;
        PerishItemAddonData _data;
        IDateTimeSceneManager _dateTimeManager;
        
        ulong _inGamePerishMinute;
        bool _perished;

        public void Init(ISceneContainer p_sceneContainer, ItemStack p_stack, BaseItemAddonData p_data)
        {
            _sceneContainer = p_sceneContainer;
            _stack = p_stack;
            _data = (PerishItemAddonData)p_data;
            _dateTimeManager = p_sceneContainer.GetElement<IDateTimeSceneManager>(true);
            _perished = false;
            
            // The delay is counted from the current game minute: 3 days adds 3 × 24 × 60 = 4320
            // minutes.
            uint minutesToPerish = (uint)(_data.DaysToPerish * 24 * 60);
            _inGamePerishMinute = _dateTimeManager.Day.TotalGameMinutes + minutesToPerish;

            _dateTimeManager.CreateTimer(_inGamePerishMinute, this, PerishedHandler);
        }

        public void Destroy()
        {
            _dateTimeManager.ClearPublisherTimers(this);
        }

        public IItemStackAddonController Copy(ItemStack p_stack)
        {
            var copy = new PerishItemStackAddonController();
            
            copy._sceneContainer = _sceneContainer;
            copy._stack = p_stack;
            copy._data = _data;
            copy._dateTimeManager = _dateTimeManager;
            copy._inGamePerishMinute = _inGamePerishMinute;
            copy._perished = _perished;
            
            // The copy gets its own timer, keyed to itself, so destroying either controller leaves
            // the other's timer in place; a perished copy gets none.
            if (!_perished)
                _dateTimeManager.CreateTimer(_inGamePerishMinute, copy, copy.PerishedHandler);

            return copy;
        }

        /// <summary>
        /// Changes in amount leave the perish time unchanged; only merges move it.
        /// </summary>
        public void OnStackExtend(int p_amount) { }

        public void OnStackMerge(ItemStack p_other)
        {
            if (_perished)
                return;

            // Merging with a stack that has no perish add-on keeps this one's timer.
            if (!p_other.TryGetAddon(out PerishItemStackAddonController otherPerishAddon))
                return;
            
            _dateTimeManager.ClearPublisherTimers(this);
            
            // Amount-weighted mean of both perish minutes: 3 items due at 1000 and 1 due at 2000
            // give 1250.
            _inGamePerishMinute = _inGamePerishMinute * (ulong)_stack.Amount + otherPerishAddon._inGamePerishMinute * (ulong)p_other.Amount;
            // The division is integer division and truncates: 3 items due at 1000 and 2 due at
            // 1001 give 5002 / 5 = 1000.
            _inGamePerishMinute /= (ulong)(_stack.Amount + p_other.Amount);
            _dateTimeManager.CreateTimer(_inGamePerishMinute, this, PerishedHandler);
        }
        
        public void Save(ISaveRegisterController p_register)
        {            
            // The remaining minutes are stored rather than an absolute minute: a stack due at
            // 12000 and saved at minute 11500 stores 500.
            p_register.SetValue(0u, _inGamePerishMinute - _dateTimeManager.Day.TotalGameMinutes);
            p_register.SetValue(1u, _perished);
        }

        public void Load(ILoadRegisterController p_register)
        {
            // Loaded at game minute 20000, a stored value of 500 becomes 20500, so the time left
            // is kept across the save.
            _inGamePerishMinute = _dateTimeManager.Day.TotalGameMinutes + p_register.GetValue<ulong>(0u);
            _perished = p_register.GetValue<bool>(1u);

            // Clears the timer set at creation, so a stack loaded perished never perishes again and
            // an unperished one is left with only its restored timer.
            _dateTimeManager.ClearPublisherTimers(this);
            if (!_perished)
            {
                _dateTimeManager.CreateTimer(_inGamePerishMinute, this, PerishedHandler);
            }
        }

        void PerishedHandler()
        {
            // The replacement scheme is looked up when the timer fires, through the project
            // databases, by the constant ID.
            ItemSchemeSO perishedScheme = _sceneContainer.Project.Databases.GetDatabaseElement<ItemSchemeSO>(PerishItemAddonData.ROTTEN_FOOD_ITEM_ID);
            
            _perished = true;
            OnStackPerish?.Invoke((_stack, perishedScheme));
        }
    }
}
