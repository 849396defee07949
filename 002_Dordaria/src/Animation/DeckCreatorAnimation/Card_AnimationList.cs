/*
 * Holds the three animation components a card plays when it is drawn, when it is added to a deck,
 * and when adding it fails; a Card must sit on the same object. Init swaps each serialized
 * reference for a new instance parented under this transform, so it has to run before those
 * animations are played.
 */
using UnityEngine;
using Dordaria.Animation.CardAnimation;
using Dordaria.Core;

namespace Dordaria.Animation.DeckCreatorAnimation
{
    [RequireComponent(typeof(Card))]
    public class Card_AnimationList : MonoBehaviour
    {
        [SerializeField]
        [Tooltip("被抽到时的动画")]
        General_Draw_Animation draw_Animation;
        [SerializeField]
        [Tooltip("加入卡组时的动画")]
        General_BeAddedInDeck_Animation beAddedInDeck_Animation;
        [SerializeField]
        [Tooltip("加入卡组出错时的动画")]
        General_Error_Animation error_Animation;

        public General_Draw_Animation Draw_Animation { get => draw_Animation; set => draw_Animation = value; }
        public General_BeAddedInDeck_Animation BeAddedInDeck_Animation { get => beAddedInDeck_Animation; set => beAddedInDeck_Animation = value; }
        public General_Error_Animation Error_Animation { get => error_Animation; set => error_Animation = value; }

        /// <summary>
        /// Each call clones whatever the fields hold at that moment, so calling Init twice makes a
        /// second set of copies.
        /// </summary>
        public virtual void Init()
        {
            draw_Animation = Instantiate(draw_Animation, transform);
            beAddedInDeck_Animation = Instantiate(beAddedInDeck_Animation, transform);
            error_Animation = Instantiate(error_Animation, transform);
        }
    }
}
