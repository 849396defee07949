/*
 * Pioneer is a hero skill that links to one summoned piece. The first use on a tile creates a
 * piece named "Alicia" for the hero's side there. Once that piece enters the grid, it gets
 * Player_Piece and Elite abilities and is remembered. Later uses instead move the remembered piece
 * to the chosen tile, but only while it is still on the grid. Every effect is queued on
 * GridEventManager, and the link is set only inside the enter callback, so the cost change to 2
 * appears only after the summon has resolved.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Dordaria.Core._Skill {
public class Pioneer : Skill {
    override public int Cost {
        // With no linked piece the base cost applies, and once one is linked the cost is fixed at
        // 2. The setter still writes the base value, which is hidden while a link exists.
        get { return Linked_Piece == null ? base.Cost : 2; }
        set { base.Cost = value; }
    }

    /// <summary>
    /// Nothing in this class clears the link. After it is set, every cast takes the move branch,
    /// and if the piece has left the grid that cast does nothing.
    /// </summary>
    private Piece Linked_Piece;
    public Pioneer() : base() {
    } public override void Excute(_GridEvent.GridEvent e) {
        if (e is _GridEvent.GridEvent_Use_Skill) {
            _GridEvent.GridEvent_Use_Skill vSkill = (e as _GridEvent.GridEvent_Use_Skill);
            // Every skill receives the same use events, so only the event naming this instance is
            // handled.
            if (vSkill.TheSkill == this) {
                Core._Tile.Tile tile = vSkill.target as Core._Tile.Tile;
                // A target that is not a tile makes the cast a no-op.
                if (tile == null) {
                    return;
                }
                print("玩家" + vSkill.Side + " 对 " + tile.X + "," + tile.Y + ")施放<" + this.Skill_Name_Depend_On_Language + ">");

                if (Linked_Piece == null) {
                    _GridEvent.GridEvent_Piece_Enter_Grid vPiece_Enter = new _GridEvent.GridEvent_Piece_Enter_Grid() {
                        ThePiece = Piece.Create_Piece("Alicia", Me.Side, null, this),
                        BattleCry = 0,
                        Side = vSkill.Side,
                        Coordinates = tile.Coordinate
                    };
                    // This runs when the queued enter event resolves. A null piece means entry
                    // failed, so no abilities are added and nothing is linked, and the next cast
                    // tries to summon again.
                    vPiece_Enter.Callback += delegate (_GridEvent.GridEvent_Piece_Enter_Grid eve) {
                        if (eve.ThePiece == null) {
                            return;
                        }

                        _GridEvent.GridEvent_Add_Ability<Core._Ability.Player_Piece> add1 = new _GridEvent.GridEvent_Add_Ability<Core._Ability.Player_Piece>() {
                            ThePiece = eve.ThePiece,
                            source = this
                        };
                        _GridEvent.GridEventManager.instance.EnQueueEvent(add1);

                        _GridEvent.GridEvent_Add_Ability<Core._Ability.Elite> add2 = new _GridEvent.GridEvent_Add_Ability<Core._Ability.Elite>() {
                            ThePiece = eve.ThePiece,
                            source = this
                        };
                        _GridEvent.GridEventManager.instance.EnQueueEvent(add2);

                        // The link is stored after both ability events are queued, so it changes
                        // Cost only once entry has succeeded.
                        Linked_Piece = eve.ThePiece;
                    };
                    _GridEvent.GridEventManager.instance.EnQueueEvent(vPiece_Enter);
                } else {
                    // If the linked piece is in hand, deck or graveyard, the cast has no effect.
                    if (Linked_Piece.Current_Postion == CardState.Grid) {
                        // The move is absolute, so the piece goes straight to the chosen tile's
                        // coordinate rather than being shifted by an offset.
                        _GridEvent.GridEvent_Piece_Move vMove = new _GridEvent.GridEvent_Piece_Move() {
                            moveInfo = new List<_GridEvent.GridEvent_Piece_Move.MoveInfo>() {
                                new _GridEvent.GridEvent_Piece_Move.MoveInfo() {
                                    ThePiece = Linked_Piece,
                                    coordinate = tile.Coordinate,
                                    moveType = _GridEvent.GridEvent_Piece_Move.MoveInfo.MoveType.absolute
                                }
                            }
                        };
                        _GridEvent.GridEventManager.instance.EnQueueEvent(vMove);
                    }
                }
            }
        }
    }
}
}
