/*
 * Army_Of_The_Dead is a spell cast on a tile. It first queues a transfer of every card in the
 * caster's hand to the graveyard. Then, up to as many times as the hand held cards, it takes a
 * random tile from the target tile's NineEmptyTile list and a random piece from the graveyard and
 * queues that piece to enter there with CancelIfFilled. ShowAimingArea highlights the square range
 * around the tile plus the tile itself.
 */
using Dordaria._GridEvent;
using Dordaria._Selector;
using Dordaria.Core._Tile;
using System;
using System.Collections.Generic;
using UnityEngine;
namespace Dordaria.Core._Spell {
public class Army_Of_The_Dead : Spell {
    public Army_Of_The_Dead() : base() { }

    private static Predicate<Card> amr;

    public override void Excute(GridEvent_Cast_Spell e) {
        print("玩家" + e.Side + "施放<" + Name_Depend_On_Language + ">");
       
        

        Tile t = e.target as Tile;
        if (t == null) {
            return;
        }       

        // Hand and graveyard are looked up for the spell's own Side.
        Hand hand = Grid.Current[ShortCut.Storage.MHand, Side] as Hand;
        Graveyard grave = Grid.Current[ShortCut.Storage.MGraveyard, Side] as Graveyard;

        // The copy keeps the loop independent of changes to the hand's own list.
        List <Card> cards = new List<Card>(hand.All_Card);

        // The hand size is taken before the discards, for example 4 cards allow at most 4 summons.
        int count = cards.Count;

        //克隆一个可迭代列表
        foreach (var card in cards) {
            
            _GridEvent.GridEventManager.instance.EnQueueEvent(new _GridEvent.GridEvent_Transfer_Storage() {
                Depart = hand,
                Destination = grave,
                TheCard = card
            });
        }

        List<Tile> tiles = t.NineEmptyTile;

        List<Card> backToFront = grave[card => card is Piece];

        for (int i = 0; i < count; i++) {

            // Summoning stops early as soon as either the free tiles or the graveyard pieces run
            // out.
            if (tiles.Count == 0 || backToFront.Count == 0) {
                return;
            }
            
            // The index is Next modulo the count, for example Next 7 with 3 tiles picks index 1.
            // Removing the tile and the card means neither is used twice.
            Tile rand = tiles[Rand.Current.Next() % tiles.Count];
            tiles.Remove(rand);
            Card cr = backToFront[Rand.Current.Next() % backToFront.Count];
            backToFront.Remove(cr);
            // The card leaves the graveyard directly here, before its enter event is queued.
            grave.Remove(cr);

            _GridEvent.GridEventManager.instance.EnQueueEvent(new _GridEvent.GridEvent_Piece_Enter_Grid() {
                ThePiece = cr as Piece,
                Side = Side,
                Coordinates = rand.Coordinate,
                source = this,
                putMode = GridEvent_Piece_Enter_Grid.PutMode.CancelIfFilled
            });
        }
    }

    public override void ShowAimingArea(ISelectableGridObject target) {
        HideAimingArea();
        Tile vt_t = target as Tile;
        if (vt_t != null) {
            // The square range gives lists of coordinates, and the centre tile is added as its own
            // list so it is highlighted too.
            List<List<IntPair>> vsaaResult = Piece.Calculateattackrange(Attacktypes.square, vt_t.X, vt_t.Y);
            vsaaResult.Add(new List<IntPair>() { new IntPair(vt_t.X, vt_t.Y) });

            List<ISelectableGridObject> mat_AttackTarget = new List<ISelectableGridObject>(); //the attack destination tiles                    
            foreach (var list in vsaaResult) {
                foreach (var coordinate in list) {
                    mat_AttackTarget.Add(Grid.Current.Tilelist[coordinate.x, coordinate.y]);
                }
            }

            Grid.Current.ShowAttackTarget(mat_AttackTarget);
        }
    }
}
}
