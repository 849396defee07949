/*
 * Draws one card: on its own use-skill event it logs the cast and queues a single transfer from
 * Me's deck to Me's hand, leaving TheCard unset.
 */
using UnityEngine;
using UnityEngine.Serialization;
using CustomPrint;

using Dordaria._GridEvent;
using Dordaria.Core;
using Dordaria.Animation.UIAnimation;

namespace Dordaria.Core._Skill
{
    public class Draw_Card : Skill
    {
        public override void Excute(GridEvent e)
        {
            if(e is GridEvent_Use_Skill)
            {
                var E = e as GridEvent_Use_Skill;
                if (E.TheSkill == this)
                {
                    Q.print("玩家" + E.Side + "施放<" + Skill_Name_Depend_On_Language + ">");
                    GridEventManager manager = GridEventManager.instance;
                    var a = new GridEvent_Transfer_Storage();
                    // Deck and hand come from Me.Side, not from the event's Side.
                    a.Depart = Grid.Current.GetDeck_By_Side(Me.Side);
                    a.Destination = Grid.Current.GetHand_By_Side(Me.Side);

                    manager.EnQueueEvent(a);

                }
            }
        }
    }
}
