/*
 * An achievement asset that holds the buffer items to watch and passes them to each new
 * HasItemsEffectsAchievementsController; the controller gets the same array instance, not a copy.
 */
using ElleLia.VF.Achievements.Data;
using ElleLia.VF.Achievements.Logic;
using ElleLia.VF.Items.Data;
using UnityEngine;

namespace ElleLia.VF.Items.Logic
{
    [CreateAssetMenu(menuName = "Schemes/Items/Achievements/Has Items Effects Achievement", fileName = "Has_Items_Effects_Achievement_Scheme")]
    public class HasItemsEffectsAchievementsSchemeSO : AchievementSchemeSO
    {
        [SerializeField] private BufferSchemeSO[] _items;

        protected override AchievementController OnCreateController(AchievementControllerArgs p_args)
        {
            return new HasItemsEffectsAchievementsController(p_args, _items);
        }
    }
}
