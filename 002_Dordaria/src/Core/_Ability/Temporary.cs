/*
 * Kills its owner with a queued death event on a recover event while the acting side is not the
 * owner's side.
 */
using Dordaria._GridEvent;

namespace Dordaria.Core._Ability
{
    //临时
    public class Temporary : Ability
    {
        public Temporary()
        {
        }

        public override void Excute(GridEvent e)
        {
            if (e is GridEvent_Recover && Grid.Current.Current_acting_side != Me.Side)
            {
                CustomPrint.Q.print(Me.Piecename + "(" + Me.X + "," + Me.Y + ") 结算<" + AbilityName + ">", CustomPrint.Q.PrintType.BL);
                // This death is queued with LastWord 0.
                GridEventManager.instance.EnQueueEvent(new GridEvent_Death()
                {
                    Victim = Me,
                    LastWord = 0
                });
            }
        }
    }
}
