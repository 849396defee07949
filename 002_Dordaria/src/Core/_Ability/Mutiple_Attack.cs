/*
 * Lets this piece take up to parameterX battle actions without being marked as having acted.
 * BeforeEvent runs an Apply_Ability right away, rather than queuing it, whenever this piece's
 * battle action is about to happen. Excute then clears Acted and counts the use, and a
 * GridEvent_Focus resets the count.
 */
using Dordaria._GridEvent;

namespace Dordaria.Core._Ability
{
    public class Mutiple_Attack : Ability
    {
        public Mutiple_Attack()
        {
        }
        /// <summary>
        /// Uses spent since the last focus reset; it caps how many battle actions are left
        /// unmarked.
        /// </summary>
        int used = 0;

        public override void Excute(Dordaria._GridEvent.GridEvent e)
        {

            if (e is Dordaria._GridEvent.GridEvent_Piece_Battle_Action)
            {
                Dordaria._GridEvent.GridEvent_Piece_Battle_Action da = e as Dordaria._GridEvent.GridEvent_Piece_Battle_Action;
                // With parameterX = 2, the first two actions leave Acted false, and the third one
                // counts normally because used has reached 2.
                if (da.ThePiece == Me && used < parameterX)
                {
                    print(Me.Piecename + "(" + Me.X + "," + Me.Y + ")结算<" + AbilityName + ">，仍然视为未行动");
                    Me.Acted = false;
                    used++;
                }
            }
            if (e is Dordaria._GridEvent.GridEvent_Focus)
            {
                print(Me.Piecename + "(" + Me.X + "," + Me.Y + ")重置<" + AbilityName + ">，变为可发动状态");
                used = 0;
            }
        }
        public override void BeforeEvent(Dordaria._GridEvent.GridEvent e)
        {
            if (e is GridEvent_Piece_Battle_Action && (e as GridEvent_Piece_Battle_Action).ThePiece == Me)
            {
                print(Me.Piecename + "(" + Me.X + "," + Me.Y + ")<" + AbilityName + ">被触发");
                // Executed immediately instead of being queued, so the effect is in place while
                // the battle action is still in progress.
                new GridEvent_Apply_Ability()
                {
                    TheAbility = this,
                    Parameter_event = e
                }.Excute();
            }
        }
        public override void Register()
        {
            Dordaria._GridEvent.GridEvent_Piece_Battle_Action.instance.RegisterBefore(this);
        }

        public override void Disregister()
        {
            Dordaria._GridEvent.GridEvent_Piece_Battle_Action.instance.DisregisterBefore(this);
        }
    }
}
