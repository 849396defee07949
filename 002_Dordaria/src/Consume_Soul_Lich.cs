/*
 * On its own use-skill event, kills every piece on Me's side and draws that many cards. For each
 * piece it queues a particle performance and a death event with LastWord 1. It then queues one
 * deck-to-hand transfer per piece; these transfers set no TheCard.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CustomPrint;
using Dordaria._GridEvent;

public class Consume_Soul_Lich : Dordaria.Core._Skill.Skill
{
    public override void Excute(GridEvent e)
    {
        if(e is GridEvent_Use_Skill)
        {
            var E = e as GridEvent_Use_Skill;
            if(E.TheSkill == this)
            {
                Q.print("玩家" + E.Side + "施放<" + Skill_Name_Depend_On_Language + ">");
                // Hand and deck are looked up by Me.Side, not by the event's Side.
                Dordaria.Core.Hand hand = Dordaria.Core.Grid.Current[Dordaria.Core.ShortCut.Storage.MHand, Me.Side] as Dordaria.Core.Hand;
                Dordaria.Core.Deck deck = Dordaria.Core.Grid.Current[Dordaria.Core.ShortCut.Storage.MDeck, Me.Side] as Dordaria.Core.Deck;

                var pieces = Dordaria.Core.Grid.Current[x => x.Side == Me.Side];
                // Read once from the query, so the number of draws equals the number of death
                // events queued; with no own pieces nothing is killed or drawn.
                int count = pieces.Count;
                foreach (var piece in pieces)
                {
                    Dordaria.Animation.UIAnimation.Performance.Adds(Performe(piece.transform));
                    GridEventManager manager = GridEventManager.instance;
                    var a = new GridEvent_Death();
                    a.Victim = piece;
                    a.source = this;
                    a.LastWord = 1;
                    manager.EnQueueEvent(a);
                }
                for (int i = 0; i < count; i++)
                {
                    GridEventManager manager = GridEventManager.instance;
                    var a = new GridEvent_Transfer_Storage();
                    a.Depart = deck;
                    a.Destination = hand;
                    manager.EnQueueEvent(a);
                }
            }
        }
    }
    /// <summary>
    /// Plays the particle at the piece, waits 1.7 s, clears Performance.Performing, then hands the
    /// particle object to DelayDestroy with 30.
    /// </summary>
    IEnumerator Performe(Transform trs)
    {
        var p = Instantiate(particle);
        p.transform.position = trs.position + new Vector3(0, 0, 0);
        p.Play();
        yield return new WaitForSeconds(1.7f);
        Dordaria.Animation.UIAnimation.Performance.Performing = false;
        StartCoroutine(Dordaria.Core.GlobalConstants.DelayDestroy(p.gameObject, 30));
        yield return null;
    }
}
