/*
 * When a GridEvent_Focus names its owner, queues an attack buff of ParameterX and an HP buff of
 * ParameterY for every piece in the owner side's graveyard.
 */
using UnityEngine;
using CustomPrint;
using Dordaria._GridEvent;

namespace Dordaria.Core._Ability
{
    public class Knit_Corpse : Ability
    {
        public override void Excute(GridEvent e)
        {
            GridEvent_Focus ev = e as GridEvent_Focus;
            if (ev != null && ev.ThePiece==this.Me)
            {
                foreach (var card in Grid.Current.GetGraveyard_By_Side(this.Me.Side).All_Card)
                {
                    // Graveyard cards that are not pieces are skipped. Each piece gets two
                    // separate add-ability events, attack first.
                    var target = card as Piece;
                    if (target != null)
                    {
                        GridEventManager.instance.EnQueueEvent(new GridEvent_Add_Ability<Buff_AttackUP>()
                        {
                            source = this,
                            ThePiece = target,
                            parameterX = ParameterX
                        });
                        GridEventManager.instance.EnQueueEvent(new GridEvent_Add_Ability<Buff_HPUP>()
                        {
                            source = this,
                            ThePiece = target,
                            parameterX = ParameterY
                        });

                    }
                }
            }
        }

    }
}
