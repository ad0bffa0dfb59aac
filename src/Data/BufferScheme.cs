/*
 * Defines a consumable buff item. BufferData holds a prefab, a set of effects and a Wwise use
 * event configured on the asset, and BufferSchemeSO passes that same data instance to every
 * BufferItem it creates. Each BufferItem keeps its own array of effect copies, scaled by a
 * modifier that comes from the handlers of OnGetEffectsModifier. On Use, the item first passes the
 * UsableItem check and posts the sound. It then rebuilds and rescales its copies and adds each one
 * to the scene's effect manager for the user.
 */
using System;
using AK.Wwise;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Effects.Data;
using ElleLia.Core.Effects.Logic;
using ElleLia.Core.Save.Logic;
using ElleLia.Core.Statistics.Logic;
using ElleLia.Helpers;
using Sirenix.Serialization;
using UnityEngine;

namespace ElleLia.VF.Items.Data
{
    [Serializable]
    public class BufferData : UsableData, IPrefabItemData
    {
        public AK.Wwise.Event UseEvent => _useEvent;
        
        public EffectWithParameters[] BufferEffects => _bufferEffect;

        [SerializeField] GameObject _prefab;

        [SerializeField] EffectWithParameters[] _bufferEffect = new EffectWithParameters[] { };
        [SerializeField] AK.Wwise.Event _useEvent = new AK.Wwise.Event();
        
        /// <summary>
        /// Both arguments are ignored, so every gender, and both player and non-player users, get
        /// the same prefab.
        /// </summary>
        public GameObject GetPrefab(UnityEngine.Analytics.Gender p_gender, bool p_forPlayer)
        {
            return _prefab;
        }
    }

    public class BufferItem : UsableItem
    {
        /// <summary>
        /// GetEffectsModifier combines these handlers' results; with no handler attached the
        /// modifier is 1.
        /// </summary>
        public event FloatDelegate OnGetEffectsModifier;
        
        public override UsableData UsableData => BufferData;
        public EffectWithParameters[] Effects => _effects;
        
        public BufferData BufferData { get; }

        EffectWithParameters[] _effects;
        
        /// <summary>
        /// Effects are copied and scaled at creation and again at each use, so handlers attached
        /// to the modifier event later scale the next use.
        /// </summary>
        public BufferItem(UlongID p_id, Guid p_guid, BufferData p_data) : base(p_id, p_guid, p_data)
        {
            BufferData = p_data;
            CreateEffects();
        }

        public override bool Use(IObjectContainer p_user, bool p_ignoreChecking = false)
        {
            if (!base.Use(p_user, p_ignoreChecking))
                return false;
            
            BufferData.UseEvent?.Post(p_user.GameObject);

            // A user without a statistics manager still counts as a successful use: the sound is
            // posted but no effect is added.
            if (p_user.GetElement<IStatisticsObjectManager>(false) == null)
                return true;

            var effectManager = p_user.Scene.GetElement<IEffectsSceneManager>(false);
            // The copies are rebuilt from the data's effects on every use, so the current modifier
            // is applied to fresh copies rather than to copies already modified at creation or by
            // an earlier use.
            CreateEffects();
            
            foreach (EffectWithParameters buffEffect in _effects)
            {
                effectManager.AddEffect(p_user, buffEffect.Conditions, buffEffect.Definition, buffEffect.Parameters);
            }
            
            return true;
        }

        float GetEffectsModifier()
        {
            // InvokeAllMembers combines the handlers' results with MathDelegateOperation.Addition;
            // a null event, meaning no handlers, yields 1.
            return OnGetEffectsModifier?.InvokeAllMembers(MathDelegateOperation.Addition) ?? 1f;
        }
        
        void CreateEffects()
        {
            _effects = CopyEffects();
            float modifiedValue = GetEffectsModifier();
            
            for (int i = 0; i < _effects.Length; i++)
            {
                EffectWithParameters effect = _effects[i];

                // Only conditions and parameters that implement the modifiable interfaces are
                // scaled; all others are kept exactly as copied.
                foreach (ICondition condition in effect.Conditions)
                {
                    (condition as IConditionModifiable)?.Modify(modifiedValue);
                }
                
                (effect.Parameters as IEffectParametersModifiable)?.Modify(modifiedValue);
            }
        }
        
        /// <summary>
        /// Builds a new array and a new EffectWithParameters for each entry, sharing its Definition
        /// but taking Copy() of its parameters and of each of its conditions. This keeps
        /// CreateEffects from calling Modify on the data's own parameter and condition objects.
        /// </summary>
        EffectWithParameters[] CopyEffects()
        {
            EffectWithParameters[] original = BufferData.BufferEffects;
            EffectWithParameters[] newOne = new EffectWithParameters[original.Length];

            for (int i = 0; i < original.Length; i++)
            {
                EffectWithParameters origin = original[i];

                EffectWithParameters copy = new EffectWithParameters(origin.Definition);
                IEffectParameters parameters = origin.Parameters.Copy();
                ICondition[] conditions = new ICondition[origin.Conditions.Length];
                
                for (int j = 0; j < conditions.Length; j++)
                {
                    conditions[j] = origin.Conditions[j].Copy();
                }
                
                copy.SetParameters(parameters);
                copy.SetConditions(conditions);

                newOne[i] = copy;
            }

            return newOne;
        }
        
        /// <summary>
        /// These empty overrides replace UsableItem's, so a buffer item writes and reads no usage
        /// value.
        /// </summary>
        protected override void OnSave(ISaveRegisterController p_register)
        {
            
        }

        protected override void OnLoad(ILoadRegisterController p_register)
        {
            
        }
    }

    [CreateAssetMenu(menuName = "Schemes/Items/Buffer Item Scheme")]
    public class BufferSchemeSO : ItemSchemeSO
    {
        public override ItemData Data => _bufferData;

        public BufferData BufferData => _bufferData;
        
        /// <summary>
        /// Serialized through Odin; this one instance is handed to every item that CreateItem
        /// builds.
        /// </summary>
        [OdinSerialize] BufferData _bufferData = new BufferData();
        
        protected override Item CreateItem(UlongID p_id, Guid p_guid)
        {
            return new BufferItem(p_id, p_guid, _bufferData);
        }
    }
}
