/*
 * Keeps the four per-piece animation prefabs (attack, hurt, death, entry) chosen in the inspector.
 * Init replaces each reference with a clone parented under this object, so the properties return
 * the prefab assets before Init and the live instances after it. Requires a Piece component on the
 * same GameObject.
 */
using Dordaria.Core;
using UnityEngine;
using Dordaria.Animation.DeckCreatorAnimation;
namespace Dordaria.Animation.CardAnimation
{
    [RequireComponent(typeof(Piece))]
    public class Piece_AnimationList : Card_AnimationList
    {
        [SerializeField] [Tooltip("攻击动画")]
        private General_Attack_Animation attack_Animation;
        public General_Attack_Animation Attack_Animation
        {
            get
            {
                return attack_Animation;
            }

            set
            {
                attack_Animation = value;
            }
        }

        [SerializeField] [Tooltip("受伤动画")]
        private General_BeHurt_Animation beHurt_Animation;
        public General_BeHurt_Animation BeHurt_Animation
        {
            get
            {
                return beHurt_Animation;
            }

            set
            {
                beHurt_Animation = value;
            }
        }

        [SerializeField] [Tooltip("死亡动画")]
        private General_Death_Animation death_Animation;
        public General_Death_Animation Death_Animation
        {
            get
            {
                return death_Animation;
            }

            set
            {
                death_Animation = value;
            }
        }

        [SerializeField] [Tooltip("出场动画")]
        private General_Put_Animation put_Animation;
        public General_Put_Animation Put_Animation
        {
            get
            {
                return put_Animation;
            }

            set
            {
                put_Animation = value;
            }
        }

        /// <summary>
        /// Each call clones whatever the fields hold at that moment. A second call would therefore
        /// clone the instances made by the first call, not the prefabs.
        /// </summary>
        public override void Init()
        {
            base.Init();
            // Passing the transform makes the clone a child of the piece, so it moves and is
            // destroyed with the piece.
            attack_Animation = Instantiate(attack_Animation, transform);
            beHurt_Animation = Instantiate(beHurt_Animation, transform);
            death_Animation = Instantiate(death_Animation, transform);
            put_Animation = Instantiate(put_Animation, transform);
        }
    }
}
