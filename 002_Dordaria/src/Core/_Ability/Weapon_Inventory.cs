/*
 * Re-arms this piece with a random weapon on every GridEvent_Recover. First it queues removal of
 * every ability the last weapon granted. Then it picks an attack range, preferring those that
 * reach an enemy now, applies it, swaps the attack animation through a queued Perform coroutine
 * and grants that weapon's bundle of abilities. Each granted ability goes back into
 * Previous_Abilitys through its add event's callback, which is how the next Recover finds what to
 * remove.
 */
using System.Collections;
using System.Collections.Generic;
using Dordaria.Animation.CardAnimation;
using Dordaria.Animation.UIAnimation;
using Dordaria._GridEvent;
using UnityEngine;
using Performance = Dordaria.Animation.UIAnimation.Performance;

namespace Dordaria.Core._Ability
{
    /// <summary>
    /// 召唤阶段原先技能失效，
    /// 随机攻击范围改变
    /// </summary>
    public class Weapon_Inventory : Ability
    {
        /// <summary>
        /// Animation prefabs; Perform copies one of them in place of the piece's current attack
        /// animation.
        /// </summary>
        [SerializeField] private General_Attack_Animation general;
        [SerializeField] private Attack_BladeSlash blade;
        [SerializeField] private Attack_Bow_shoot bow;
        [SerializeField] private Attack_Lancer_stab lance;

        /// <summary>
        /// Groups an attack type, a name-to-number map and an animation into one value.
        /// </summary>
        private struct AttackRangeAndAbilityPack
        {
            public Attacktypes attacktype;
            public Dictionary<string, int> abilitys;
            public General_Attack_Animation type;

            public AttackRangeAndAbilityPack(Attacktypes attacktype, General_Attack_Animation animation,
                Dictionary<string, int> abilitys)
            {
                this.attacktype = attacktype;
                this.abilitys = abilitys;
                this.type = animation;
            }
        }

        /// <summary>
        /// Holds abilities granted by the current weapon; each callback below appends to it, and
        /// each Recover empties it after queueing their removal.
        /// </summary>
        private List<Ability> Previous_Abilitys = new List<Ability>(); //储存之前的

        /// <summary>
        /// The position in this list is the weapon index used by the switch, so reordering it
        /// changes which bundle goes with which range; square appears at both 3 and 4 with
        /// different bundles.
        /// </summary>
        private List<Attacktypes> attacktypes = new List<Attacktypes>()
        {
            Attacktypes.range2, Attacktypes.range23, Attacktypes.rangeinf2, Attacktypes.square, Attacktypes.square,
            Attacktypes.through2, Attacktypes.throughinf, Attacktypes.wholemap,
        };

        public override void Excute(GridEvent e)
        {
            if (e is GridEvent_Recover)
            {
                CustomPrint.Q.print(Me.Piecename + "(" + Me.X + "," + Me.Y + ")结算<" + AbilityName + "> 召唤");
                // Removal events are queued first, so the old weapon's abilities are queued for
                // removal before any new grant.
                foreach (var item in Previous_Abilitys)
                {
                    GridEventManager y = GridEventManager.instance;
                    GridEvent_Remove_Ability _e = new GridEvent_Remove_Ability();
                    _e.TheAbility = item;
                    _e.ThePiece = Me;
                    y.EnQueueEvent(_e);
                }

                // Clearing right after queueing keeps an ability from being queued for removal
                // twice on later Recovers; the queued events keep their own references.
                Previous_Abilitys.Clear();


                // Indices whose range reaches at least one enemy right now.
                List<int> priority = new List<int>(); // 优先可以召唤到敌方单位的
                for (int i = 0; i < attacktypes.Count; i++)
                {
                    if (Me.SelectEnemys(attacktypes[i], false, false).Count > 0)
                        priority.Add(i);
                }

                // With candidates [0, 3, 5] and a random 4, 4 % 3 = 1 picks index 3; with no
                // candidates any of the eight entries can be chosen.
                int index = priority.Count == 0 ? Rand.Current.Next() % attacktypes.Count : priority[Rand.Current.Next() % priority.Count];

                CustomPrint.Q.print(Me.Piecename + "(" + Me.X + "," + Me.Y + ")的攻击范围变成了<" + attacktypes[index] + "> ");
                // The range changes at once, while the animation swap is handed to Performance as
                // a coroutine.
                Me.Attack_Range.ShortCut(attacktypes[index]);
                switch (index)
                {
                    //bow0
                    case 0:
                        Performance.Adds(Perform(bow));
                        break;
                    //bow1
                    case 1:
                        Performance.Adds(Perform(bow));
                        break;
                    //cosut
                    case 2:
                        Performance.Adds(Perform(general));
                        break;
                    //cosut_blade
                    case 3:
                        Performance.Adds(Perform(blade));
                        GridEventManager y = GridEventManager.instance;
                        GridEvent_Add_Ability<Buff_AttackDOWN> _e = new GridEvent_Add_Ability<Buff_AttackDOWN>();
                        _e.ThePiece = Me;
                        _e.parameterX = 1; //攻击力下降
                        _e.source = this;
                        // The callback records the created ability so the next Recover can queue
                        // its removal.
                        _e.callback = (x) => { Previous_Abilitys.Add(x); };
                        y.EnQueueEvent(_e);
                        GridEventManager tmp = GridEventManager.instance;
                        GridEvent_Add_Ability<Buff_HPUP> r_e = new GridEvent_Add_Ability<Buff_HPUP>();
                        r_e.ThePiece = Me;
                        r_e.parameterX = 3; //HP+3
                        r_e.source = this;
                        r_e.callback = (x) => { Previous_Abilitys.Add(x); };
                        tmp.EnQueueEvent(r_e);
                        GridEventManager tmp1 = GridEventManager.instance;
                        GridEvent_Add_Ability<Taunt> tmp_e1 = new GridEvent_Add_Ability<Taunt>();
                        tmp_e1.ThePiece = Me;
                        tmp_e1.source = this;
                        tmp_e1.callback = (x) => { Previous_Abilitys.Add(x); };
                        tmp1.EnQueueEvent(tmp_e1);
                        GridEventManager _tmp = GridEventManager.instance;
                        GridEvent_Add_Ability<Counter_Attack> _re = new GridEvent_Add_Ability<Counter_Attack>();
                        _re.ThePiece = Me;
                        _re.source = this;
                        _re.callback = (x) => { Previous_Abilitys.Add(x); };
                        _tmp.EnQueueEvent(_re);
                        GridEventManager _tmp1 = GridEventManager.instance;
                        GridEvent_Add_Ability<Guard> _tmp_e1 = new GridEvent_Add_Ability<Guard>();
                        _tmp_e1.ThePiece = Me;
                        _tmp_e1.parameterX = 3;
                        _tmp_e1.source = this;
                        _tmp_e1.callback = (x) => { Previous_Abilitys.Add(x); };
                        _tmp1.EnQueueEvent(_tmp_e1);
                        // Index 3 ends with five grants: attack −1, HP +3, Taunt, Counter_Attack
                        // and Guard 3.
                        break;
                    //cosut_lance
                    case 4:
                        // Index 4 uses the blade animation and grants Sneaky, Mutiple_Attack 1 and
                        // Reaper 3.
                        Performance.Adds(Perform(blade));
                        //刺客
                        GridEventManager tmp_ = GridEventManager.instance;
                        GridEvent_Add_Ability<Sneaky> tmp_e = new GridEvent_Add_Ability<Sneaky>();
                        tmp_e.ThePiece = Me;
                        tmp_e.source = this;
                        tmp_e.callback = (x) => { Previous_Abilitys.Add(x); };
                        tmp_.EnQueueEvent(tmp_e);
                        //2次攻击
                        GridEventManager tmp__ = GridEventManager.instance;
                        GridEvent_Add_Ability<Mutiple_Attack> tmp__e = new GridEvent_Add_Ability<Mutiple_Attack>();
                        tmp__e.ThePiece = Me;
                        tmp__e.parameterX = 1;
                        tmp__e.source = this;
                        tmp__e.callback = (x) => { Previous_Abilitys.Add(x); };
                        tmp__.EnQueueEvent(tmp__e);
                        GridEventManager _tmp__ = GridEventManager.instance;
                        GridEvent_Add_Ability<Reaper> _tmp__e = new GridEvent_Add_Ability<Reaper>();
                        _tmp__e.ThePiece = Me;
                        _tmp__e.parameterX = 3;
                        _tmp__e.source = this;
                        _tmp__e.callback = (x) => { Previous_Abilitys.Add(x); };
                        _tmp__.EnQueueEvent(_tmp__e);
                        break;
                    //elegant_spear
                    case 5:
                        Performance.Adds(Perform(lance));
                        GridEventManager _tmp_ = GridEventManager.instance;
                        GridEvent_Add_Ability<Death_touche> _tmp_e = new GridEvent_Add_Ability<Death_touche>();
                        _tmp_e.ThePiece = Me;
                        _tmp_e.source = this;
                        _tmp_e.callback = (x) => { Previous_Abilitys.Add(x); };
                        _tmp_.EnQueueEvent(_tmp_e);
                        GridEventManager tmp2_ = GridEventManager.instance;
                        GridEvent_Add_Ability<Critical> tmp2_e = new GridEvent_Add_Ability<Critical>();
                        tmp2_e.ThePiece = Me;
                        tmp2_e.parameterX = 1;
                        // Critical gets parameterX 1 and parameterY 100 along with Death_touche
                        // for index 5.
                        tmp2_e.parameterY = 100;
                        tmp2_e.source = this;
                        tmp2_e.callback = (x) => { Previous_Abilitys.Add(x); };
                        tmp2_.EnQueueEvent(tmp2_e);
                        break;
                    //scepter
                    case 6:
                        Performance.Adds(Perform(general));
                        GridEventManager _y = GridEventManager.instance;
                        GridEvent_Add_Ability<Buff_AttackUP> _e_ = new GridEvent_Add_Ability<Buff_AttackUP>();
                        _e_.ThePiece = Me;
                        _e_.source = this;
                        _e_.parameterX = 10; //攻击力上升
                        _e_.callback = (x) => { Previous_Abilitys.Add(x); };
                        _y.EnQueueEvent(_e_);
                        break;
                    // Whole-map range changes the range and animation only and grants no
                    // abilities.
                    case 7:
                        Performance.Adds(Perform(general));
                        break;
                }
            }
        }

        /// <summary>
        /// Instantiates the chosen animation under the current one's parent, makes it the piece's
        /// attack animation, destroys the old one and clears Performance.Performing so the next
        /// performance can run.
        /// </summary>
        IEnumerator Perform(General_Attack_Animation selected)
        {
            var ptr = Me.Piece_Animator.Attack_Animation;
            Me.Piece_Animator.Attack_Animation = Instantiate(selected, ptr.transform.parent);
            Destroy(ptr);
            Performance.Performing = false;
            yield return null;
        }
    }
}
