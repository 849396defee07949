/*
 * Psychedelic is a skill cast on an enemy piece on the grid. It queues one random status ability
 * on that piece: Charmed (marked temporary), Stunned, Sleeping or Confused, each chosen when the
 * dice value is 0 to 3.
 */
using UnityEngine;

namespace Dordaria.Core._Skill {
public class Psychedelic : Skill {
    public Psychedelic() : base() {
    } public override void Excute(_GridEvent.GridEvent e) {
        if (e is _GridEvent.GridEvent_Use_Skill) {
            _GridEvent.GridEvent_Use_Skill vSkill = (e as _GridEvent.GridEvent_Use_Skill);
            if (vSkill.TheSkill == this) {
                Piece target = vSkill.target as Piece;
                // Pieces on the caster's own side, pieces off the grid and targets that are not
                // pieces are all rejected before anything is logged.
                if (target == null || target.Current_Postion != CardState.Grid || target.Side == Me.Side) {
                    return;
                }
                print("玩家" + vSkill.Side + " 对 " + target.X + "," + target.Y + ")施放<" + this.Skill_Name_Depend_On_Language + ">");

                // For a non-negative Next value the remainder is 0–3, for example Next returning
                // 10 gives 2 and so applies Sleeping.
                int dice = Rand.Current.Next() % 4;

                if (dice == 0) {
                    // Only Charmed is queued with temporary set, so the other three statuses carry
                    // the default for that field.
                    _GridEvent.GridEventManager.instance.EnQueueEvent(new _GridEvent.GridEvent_Add_Ability<Core._Ability.Charmed>() {
                        ThePiece = target,
                        temporary = true,
                        source = this
                    });
                }

                if (dice == 1) {
                    _GridEvent.GridEventManager.instance.EnQueueEvent(new _GridEvent.GridEvent_Add_Ability<Core._Ability.Stunned>() {
                        ThePiece = target,
                        source = this
                    });
                }

                if (dice == 2) {
                    _GridEvent.GridEventManager.instance.EnQueueEvent(new _GridEvent.GridEvent_Add_Ability<Core._Ability.Sleeping>() {
                        ThePiece = target,
                        source = this
                    });
                }

                if (dice == 3) {
                    _GridEvent.GridEventManager.instance.EnQueueEvent(new _GridEvent.GridEvent_Add_Ability<Core._Ability.Confused>() {
                        ThePiece = target,
                        source = this
                    });
                }
            }
        }
    }
}
}
