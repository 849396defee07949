/*
 * Undead is a skill that heals its hero by intParameters[0] when used. It also triggers itself:
 * after any ability marked IsLastWord is applied for a piece on the hero's side, it queues a
 * GridEvent_Use_Skill naming itself, so the automatic heal follows the same path as a manual use.
 * Register and Disregister add and remove only the after-listener on ability application.
 */
namespace Dordaria.Core._Skill {
public class Undead : Skill {
    public Undead() : base() {
    } public override void Excute(_GridEvent.GridEvent e) {
        if (e is _GridEvent.GridEvent_Use_Skill) {
            _GridEvent.GridEvent_Use_Skill vSkill = (e as _GridEvent.GridEvent_Use_Skill);
            if (vSkill.TheSkill == this) {
                print("玩家" + vSkill.Side + "发动<" + this.Skill_Name_Depend_On_Language + ">");

                // The heal amount is the first int parameter, so the skill needs at least one
                // entry there.
                _GridEvent.GridEventManager.instance.EnQueueEvent(new _GridEvent.GridEvent_Hero_Heal() {
                    TheHero = Me,
                    hp = intParameters[0],
                    source = this
                });
            }
        }
    }

    public override void AfterEvent(_GridEvent.GridEvent e) {
        if (e is _GridEvent.GridEvent_Apply_Ability) {
            _GridEvent.GridEvent_Apply_Ability vPerform = e as _GridEvent.GridEvent_Apply_Ability;
            // The ability's Me is its owning piece, so only last-word abilities of pieces on the
            // hero's side trigger the heal.
            if (vPerform.TheAbility.IsLastWord && vPerform.TheAbility.Me.Side == Me.Side) {
                print("玩家" + Me.Side + "触发<" + this.Skill_Name_Depend_On_Language + ">");

                // No target is set, and Excute reads none.
                _GridEvent.GridEventManager.instance.EnQueueEvent(new _GridEvent.GridEvent_Use_Skill() {
                    TheSkill = this,
                    Side = Me.Side
                });
            }
        }
    }

    /// <summary>
    /// This replaces the base registration with only the after-hook needed by AfterEvent.
    /// </summary>
    public override void Register() {
        _GridEvent.GridEvent_Apply_Ability.instance.RegisterAfter(this);
    }

    public override void Disregister() {
        _GridEvent.GridEvent_Apply_Ability.instance.DisregisterAfter(this);
    }
}
}
