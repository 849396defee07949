/*
 * Gives Buff_AttackUP with parameterX to allied pieces in square range of this piece. When this
 * piece itself enters the grid, Excute buffs every ally in range. When another same-side piece
 * enters the grid within range while this piece is on the grid, only that newcomer is buffed. The
 * after-event hook registered on piece-entering-grid events queues an Apply_Ability for the
 * newcomer case and returns early for this piece's own entry. Performe plays a particle a little
 * above a transform and clears the given Performance's flag after one second.
 */
using Dordaria.Animation.UIAnimation;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
namespace Dordaria.Core._Ability
{
    public class Offensive_Aura : Ability
    {


        public Offensive_Aura()
        {
        }

        public override void Excute(Dordaria._GridEvent.GridEvent e)
        {

            if (e is Dordaria._GridEvent.GridEvent_Piece_Enter_Grid)
            {
                var ex = e as Dordaria._GridEvent.GridEvent_Piece_Enter_Grid;
                if (ex.ThePiece == Me)
                {
                    print(Me.Piecename + "(" + Me.X + "," + Me.Y + ") 结算<" + AbilityName + ">");

                    // Allies come back grouped; every position in every group gets its own buff
                    // event.
                    var list = (IEnumerable<List<IntPair>>)Me.SelectAllys(Attacktypes.square, false);


                    foreach (var v in list)
                    {
                        foreach (var u in v)
                        {

                            Dordaria._GridEvent.GridEventManager.instance.EnQueueEvent(
                                new Dordaria._GridEvent.GridEvent_Add_Ability<Buff_AttackUP>()
                                {
                                    ThePiece = Grid.Current[u],
                                    parameterX = parameterX,
                                    source = this
                                });

                        }
                    }

                }
                else if (Me.Current_Postion == CardState.Grid && ex.ThePiece.Side == Me.Side && ex.ThePiece.IsInRangeOf(Me, Attacktypes.square))
                {
                    print(Me.Piecename + "(" + Me.X + "," + Me.Y + ")结算<" + AbilityName + ">");
                    Dordaria._GridEvent.GridEventManager.instance.EnQueueEvent(
                                new Dordaria._GridEvent.GridEvent_Add_Ability<Buff_AttackUP>()
                                {
                                    ThePiece = ex.ThePiece,
                                    parameterX = parameterX,
                                    source = this
                                });

                }
            }
        }

        public override void AfterEvent(Dordaria._GridEvent.GridEvent e)
        {
            if (e is Dordaria._GridEvent.GridEvent_Piece_Enter_Grid)
            {
                var ex = e as Dordaria._GridEvent.GridEvent_Piece_Enter_Grid;
                // This piece's own entry is not queued from here.
                if (ex.ThePiece == Me)
                {
                    return;
                }
                else if (Me.Current_Postion == CardState.Grid && ex.ThePiece.Side == Me.Side && ex.ThePiece.IsInRangeOf(Me, Attacktypes.square))
                {
                    print(Me.Piecename + "(" + Me.X + "," + Me.Y + ")<" + AbilityName + ">被触发");

                    // Queued rather than executed, so the buff is applied after the entry has
                    // finished.
                    Dordaria._GridEvent.GridEventManager.instance.EnQueueEvent(new Dordaria._GridEvent.GridEvent_Apply_Ability()
                    {
                        TheAbility = this,
                        Parameter_event = ex
                    });
                }
            }
        }
        public override void Register()
        {
            Dordaria._GridEvent.GridEvent_Piece_Enter_Grid.instance.RegisterAfter(this);
        }

        public override void Disregister()
        {
            Dordaria._GridEvent.GridEvent_Piece_Enter_Grid.instance.DisregisterAfter(this);
        }


        IEnumerator Performe(Dordaria.Animation.UIAnimation.Performance perfo, Transform trs, Dordaria.Animation.UIAnimation.Darkenscreen darken)
        {
            // Spawns the particle 0.9 units above the transform, lets it play for one second, then
            // clears performing and destroys the object after 30 s.
            var obj = GameObject.Instantiate(particle.gameObject);
            obj.transform.position = trs.position + new Vector3(0, 0.9f);
            obj.GetComponent<ParticleSystem>().Play();
            yield return new WaitForSeconds(1);
            perfo.performing = false;
            StartCoroutine(GlobalConstants.DelayDestroy(obj, 30));
            yield return null;
        }


    }


}
