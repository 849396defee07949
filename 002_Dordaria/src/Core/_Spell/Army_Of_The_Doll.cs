/*
 * Army_Of_The_Doll is a spell cast on a tile that places up to three random pieces from the
 * caster's deck. For rarity 1 it places a piece at the tile itself, for rarity 2 at offset
 * (-1,-1), and for rarity 3 at offset (1,-1). A rarity is skipped when the deck has no piece of it
 * or its square is off the board. ShowAimingArea highlights those three squares where they exist.
 */
using Dordaria._GridEvent;
using Dordaria._Selector;
using Dordaria.Core._Tile;
using System.Collections.Generic;
using UnityEngine;
namespace Dordaria.Core._Spell {
public class Army_Of_The_Doll : Spell {
    public Army_Of_The_Doll() : base() { }

    /// <summary>
    /// Entry i-1 is the offset for rarity i, so the order of this list decides where each rarity
    /// lands.
    /// </summary>
    private List<IntPair> areas = new List<IntPair>() {
        new IntPair(0,0),
        new IntPair(-1,-1),
        new IntPair(1,-1),
    };

    public override void Excute(GridEvent_Cast_Spell e) {
        print("玩家" + e.Side + "施放<" + Name_Depend_On_Language + ">");

        ICard_Storage iDeck = Grid.Current[ShortCut.Storage.MDeck, Side]; 

        for (int i = 1; i <= 3; i ++) {

            List<Card> cards = iDeck[card => card.Rarity == i && card is Piece];

            // GetTile returns null off the board, as its use here shows, so that rarity is skipped
            // without taking a card from the deck.
            if (cards.Count == 0 || Grid.Current.GetTile((e.target as Tile).Coordinate + areas[i - 1]) == null) {
                continue;
            }

            int rand = Rand.Current.Next();
            Card vc = cards[rand % cards.Count];
            // The card leaves the deck before its entry is queued, and CancelIfFilled applies when
            // the square is already occupied.
            iDeck.Remove(vc);
            

            _GridEvent.GridEventManager.instance.EnQueueEvent(new _GridEvent.GridEvent_Piece_Enter_Grid() {
                ThePiece = vc as Piece,
                Side = Side,
                Coordinates = (e.target as Tile).Coordinate + areas[i - 1],
                source = this,                
                putMode = GridEvent_Piece_Enter_Grid.PutMode.CancelIfFilled
            });
        }
    }

    public override void ShowAimingArea(ISelectableGridObject target) {
        HideAimingArea();
        if (target is Tile) {
            Tile tile = target as Tile;
            List<ISelectableGridObject> results = new  List<ISelectableGridObject>();
            foreach(var area in areas) {
                Tile tt = Grid.Current.GetTile(tile.Coordinate + area);
                if (tt != null) {
                    results.Add(tt);
                }
            }

            Grid.Current.ShowAttackTarget(results);
        }
    }
}
}
