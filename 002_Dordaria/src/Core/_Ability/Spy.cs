/*
 * Turns its owner over to the other side at game start. Register hooks the after phase of the
 * game-start event. AfterEvent then queues an apply event for this ability, and Excute, reached
 * through that apply, queues a side change for the owner. Both methods ignore any other event
 * type.
 */
using Dordaria._GridEvent;

namespace Dordaria.Core._Ability
{
    //卧底
    public class Spy : Ability
    {

        public Spy()
        {
        }

        //对方拿掉之后变成己方
        public override void Excute(GridEvent e)
        {
            if (e is GridEvent_Game_Start)
            {
                CustomPrint.Q.print(
                     Me.Piecename + "(" +
                     Me.X + "," +
                     Me.Y + ")结算<"
                    + this.AbilityName + "> ",
                    CustomPrint.Q.PrintType.BL);

                // The side change is queued rather than done here, so it follows whatever is
                // already waiting in the event queue.
                GridEventManager.instance.EnQueueEvent(new GridEvent_Change_Side()
                {
                    ThePiece = Me
                });
            }
        }

        //后置
        public override void AfterEvent(GridEvent e)
        {
            if (e is GridEvent_Game_Start)
            {
                CustomPrint.Q.print(Me.Piecename + "(" + Me.X + "," + Me.Y + ")发动<" + AbilityName + ">",
                CustomPrint.Q.PrintType.BL);
                GridEventManager.instance.EnQueueEvent(new GridEvent_Apply_Ability()
                {
                    TheAbility = this,
                    Parameter_event = e
                });
            }
        }


        public override void Register()
        {
            GridEvent_Game_Start.instance.RegisterAfter(this);
        }

        public override void Disregister()
        {
            GridEvent_Game_Start.instance.DisregisterAfter(this);
        }
    }

}
