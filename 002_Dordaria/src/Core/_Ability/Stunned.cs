/*
 * Makes its owner skip its battle action. Register hooks the before phase of battle actions.
 * BeforeEvent builds an apply event for the owner's own action and runs it at once, and Excute
 * then sets successful to false on that action.
 */
using Dordaria._GridEvent;

namespace Dordaria.Core._Ability
{
    public class Stunned : Ability
    {
        public Stunned()
        {
        }

        public override void Excute(GridEvent e)
        {
            if (e is GridEvent_Piece_Battle_Action)
            {
                GridEvent_Piece_Battle_Action gepba = e as GridEvent_Piece_Battle_Action;
                if (gepba.ThePiece == Me)
                {
                    CustomPrint.Q.print(Me.Piecename + "(" + Me.X + "," + Me.Y + ")" + "结算<" + AbilityName + ">，跳过本次攻击", CustomPrint.Q.PrintType.BL);
                    // Actions of other pieces are left unchanged.
                    gepba.successful = false;
                }
            }
        }

        public override void BeforeEvent(GridEvent e)
        {
            if (e is GridEvent_Piece_Battle_Action)
            {
                GridEvent_Piece_Battle_Action gepba = e as GridEvent_Piece_Battle_Action;
                if (gepba.ThePiece == Me)
                {
                    CustomPrint.Q.print(Me.Piecename + "(" + Me.X + "," + Me.Y + ")" + "<" + AbilityName + ">被触发",
                                                                                    CustomPrint.Q.PrintType.BL);
                    GridEvent_Apply_Ability geaa = new GridEvent_Apply_Ability();
                    geaa.TheAbility = this;
                    geaa.Parameter_event = e;
                    // The apply is executed directly rather than queued, so successful is already
                    // false on the pending action before that action runs.
                    geaa.Excute();
                }
            }
        }

        public override void Register()
        {
            GridEvent_Piece_Battle_Action.instance.RegisterBefore(this);
        }

        public override void Disregister()
        {
            GridEvent_Piece_Battle_Action.instance.DisregisterBefore(this);
        }
    }
}
