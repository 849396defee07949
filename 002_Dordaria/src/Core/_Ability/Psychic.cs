/*
 * When its own piece dies, moves random Piece cards from a grave back onto the grid at the dead
 * piece's coordinate, on its side, after calling Reset_HP_To_Full on each. If the grave holds
 * fewer than parameterZ cards, parameterX pieces return; otherwise parameterY pieces return.
 */
using UnityEngine;
using System.Collections.Generic;
using Dordaria._GridEvent;
using Dordaria.Animation.UIAnimation;

namespace Dordaria.Core._Ability
{
    public class Psychic : Ability
    {
        public override void Excute(GridEvent e)
        {
            if (e is GridEvent_Death)
            {
                GridEvent_Death gd = (GridEvent_Death)e;
                if (gd.Victim == Me)
                {
                    CustomPrint.Q.print(Me.Piecename + "(" + Me.X + "," + Me.Y + ")结算<" + AbilityName + ">");
                    Grid gri = Grid.Current;
                    // Egrave is used when the grid's Side differs from the piece's side, and Grave
                    // otherwise.
                    ICard_Storage gra = (gri.Side != Me.Side)? gri.Egrave : gri.Grave;
                    // Example: with parameterZ 5 and 3 cards in the grave, parameterX pieces come
                    // back. With 5 or more cards, parameterY pieces come back.
                    var count = (gra.Current_Number < parameterZ)? parameterX : parameterY;
                    for (int i = 0; i < count; i++)
                    {
                        // The Piece filter runs again on each pass because the previous pass
                        // removed a card. When no Piece remains, the whole method returns early.
                        List<Card> removeable = gra[((Card x) => { return x is Piece; })];
                        if (removeable.Count == 0)
                        {
                            return;
                        }
                        Piece ch = removeable[Rand.Current.Next() % removeable.Count] as Piece;
                        gra.Remove(ch);
                        ch.Reset_HP_To_Full();
                        GridEventManager.instance.EnQueueEvent(new GridEvent_Piece_Enter_Grid()
                        {
                            ThePiece = ch,
                            Coordinates = this.Me.Coordinate,
                            BattleCry = 0,
                            Side = Me.Side,
                            source = this
                        });
                    }
                }
            }
        }
    }

}
