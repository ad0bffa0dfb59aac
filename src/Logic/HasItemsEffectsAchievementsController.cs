/*
 * An achievement controller that unlocks once the player has every conditional effect of the
 * listed buffer items. Initialize must run before AttachEvents, because it fetches the effects
 * manager whose event they subscribe to. Each time an effect is added to the player, the effects
 * of all listed items are checked again.
 */
using System.Linq;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Effects.Logic;
using ElleLia.VF.Achievements.Logic;
using ElleLia.VF.Items.Data;

namespace ElleLia.VF.Items.Logic 
{
    internal sealed class HasItemsEffectsAchievementsController : AchievementController
    {
        private readonly BufferSchemeSO[] _items;

        private IEffectsSceneManager _effectsSceneManager;

        public HasItemsEffectsAchievementsController(AchievementControllerArgs p_args, BufferSchemeSO[] p_items) : base(p_args)
        {
            _items = p_items;
        }

        public override void Initialize()
        {
            _effectsSceneManager = Container.GetElement<IEffectsSceneManager>(true);
        }

        public override void Dispose() { }

        public override void AttachEvents()
        {
            _effectsSceneManager.OnEffectAdded += EffectAddedHandler;
        }

        public override void DetachEvents()
        {
            _effectsSceneManager.OnEffectAdded -= EffectAddedHandler;
        }

        private void EffectAddedHandler(EffectArgs p_args)
        {
            IObjectContainer playerContainer = Container.Project.Player;

            if(p_args.Data.Container != playerContainer)
                return;

            // Effects with no conditions are skipped, and the first conditional effect the player
            // lacks ends the check. If there are no conditional effects at all, any effect added
            // to the player unlocks the achievement.
            foreach(var effect in _items.SelectMany(item => item.BufferData.BufferEffects))
            {
                if(effect.Conditions.Length <= 0)
                {
                    continue;
                }

                if(!_effectsSceneManager.HasEffect(playerContainer, effect.Definition))
                {
                    return;
                }
            }

            Unlock();
        }
    }
}
