/*
 * Shoots an enemy each time this piece moves from one grid cell to another. Register hooks Trigger
 * to the piece's coordinate listener, and Trigger queues a GridEvent_Apply_Ability with a null
 * Parameter_event when both the old and the new coordinates are inside the grid. Excute reacts
 * only to that null event: it deals parameterX damage to a random enemy in square range.
 */
using System.Collections.Generic;

namespace Dordaria.Core._Ability
{
    public class Mobile_Shooting : Ability
    {

        public Mobile_Shooting()
        {
        }

        public override void Excute(Dordaria._GridEvent.GridEvent e)
        {
            // A null event marks the call queued by Trigger; any other event does nothing here.
            if (e == null && Me.Current_Postion == CardState.Grid)
            {
                print(Me.Piecename + "(" + Me.X + "," + Me.Y + ") 结算<" + AbilityName + ">");
                var list = (List<List<IntPair>>)Me.SelectEnemys(Attacktypes.square, true, true);

                if (list.Count == 0) return;
                // Takes a random enemy group and targets the piece at its first position.
                Piece target = Grid.Current[list[Rand.Current.Next() % list.Count][0]];
                Dordaria._GridEvent.GridEventManager.instance.EnQueueEvent(new Dordaria._GridEvent.GridEvent_Damage()
                {
                    Victim = target,
                    source = this,
                    Damage = parameterX
                });
            }
        }

        public override void Register()
        {
            Me.Coordinate_Listener += Trigger;
        }

        public override void Disregister()
        {
            Me.Coordinate_Listener -= Trigger;
        }

        public void Trigger(IntPair old, IntPair @new)
        {
            // Moves onto the grid from outside, or off it, do not count as a shot.
            if (Grid.Current.IsInGrid(old) && Grid.Current.IsInGrid(@new))
            {
                Dordaria._GridEvent.GridEventManager.instance.EnQueueEvent(new Dordaria._GridEvent.GridEvent_Apply_Ability()
                {
                    TheAbility = this,
                    Parameter_event = null
                });

            }
        }

    }
}
