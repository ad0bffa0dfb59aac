/*
 * Turns an item's tier or weight into a value multiplier of at least 1. Each asset maps its input
 * into the range 0 to 1, reads its AnimationCurve at that point, scales the reading by a
 * multiplier and adds 1. IsValid requires a curve with at least two keys.
 */
using UnityEngine;

namespace ElleLia.VF.Items.Data
{
    [CreateAssetMenu(menuName = "Definitions/Items/Value Calculation Modifiers/Tier Modifier")]
    public class TierValueModifierSO : ItemValueModifierSO
    {
        public const int TIER_MAX = 5;

        public override bool IsValid =>
            TierValueCurve != null && TierValueCurve.keys.Length > 1;

        public override float GetModifier(Item p_item)
        {
            return GetModifier(p_item.Tier);
        }

        public override float GetModifier(ItemSchemeSO p_scheme)
        {
            return GetModifier(p_scheme.Data.Tier);
        }
        
        float GetModifiedValue(int p_tier, float p_value)
        {
            // The result is rounded to a whole number: a value of 10 with a modifier of 2.5 gives
            // 25.
            return Mathf.RoundToInt(p_value * GetModifier(p_tier));
        }
        
        float GetModifier(int p_tier)
        {
            float evaluationValue;
            // Tier 1 maps to 0 and TIER_MAX to 1. Any other tier is clamped to the range 0 to
            // TIER_MAX and divided by it, so tier 3 gives 0.6, tier 0 gives 0 and tier 7 gives 1.
            switch (p_tier)
            {
                case 1:
                    evaluationValue = 0;               
                    break;
                case TIER_MAX:
                    evaluationValue = 1;               
                    break;
                default:
                    evaluationValue = Mathf.Max(0, Mathf.Min(p_tier, TIER_MAX)) / (float)TIER_MAX;
                    break;
            }
            
            float evaluation = TierValueCurve.Evaluate(evaluationValue);
            
            // A curve reading of 0.5 with a multiplier of 3 gives 2.5, and negative readings are
            // floored at 1.
            return Mathf.Max(1, (1+(evaluation *_evaluationMultiplier)));
        }

        [SerializeField] AnimationCurve TierValueCurve;
        [SerializeField, Min(0)] float _evaluationMultiplier = 3;
    }

    [CreateAssetMenu(menuName = "Definitions/Items/Value Calculation Modifiers/Weight Modifier")]
    public class WeightValueModifierSO : ItemValueModifierSO
    {
        public override bool IsValid =>
            _weightValueCurve != null && _weightValueCurve.keys.Length > 1;
        
        public override float GetModifier(Item p_item)
        {
            return GetModifier(p_item.Weight);
        }
        
        public override float GetModifier(ItemSchemeSO p_scheme)
        {
            return GetModifier(p_scheme.Data.Weight);
        }
        
        float GetModifier(float p_weight)
        {
            // The weight is clamped to the range 0 to MAX_ITEM_WEIGHT and normalised, so half the
            // maximum weight reads the curve at 0.5.
            float modifiedWeight = Mathf.Max(0, Mathf.Min(p_weight, ItemsSceneConfigSO.MAX_ITEM_WEIGHT)) / ItemsSceneConfigSO.MAX_ITEM_WEIGHT;
            float evaluation = _weightValueCurve.Evaluate(modifiedWeight) * _evaluationMultiplier;
            
            // The result never falls below 1, so a curve that dips below 0 cannot lower an item's
            // value.
            return Mathf.Max(1, 1 + evaluation);
        }
        
        float GetModifiedValue(float p_weight, float p_value)
        {
            float modifier = GetModifier(p_weight);
            // The result is rounded to the nearest whole value; unlike the tier modifier, it stays
            // a float.
            return Mathf.Round(p_value * modifier);
        }
        
        [SerializeField] AnimationCurve _weightValueCurve;
        [SerializeField, Min(0)] float _evaluationMultiplier = 1;
    }
}
