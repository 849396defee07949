/*
 * Conscript is a spell that tries three times to summon the serialized servant piece onto a random
 * empty tile for the caster, with BattleCry 0, and stops once no empty tile is left.
 */
using System.Collections.Generic;
using UnityEngine;    
    namespace Dordaria.Core._Spell {
    public class Conscript : Spell {
        [SerializeField,Header("Spell Parameter"),Tooltip("召唤随从")]
        private Piece servant;

        public Conscript() : base() { }

        public override void Excute(_GridEvent.GridEvent_Cast_Spell e) {
            print("玩家" + e.Side + "施放<" + Name_Depend_On_Language + ">");

            for (int i = 0; i < 3; i ++) {
                // The empty tiles are read again on each pass, and when none remain the rest of
                // the summons are dropped.
                List<_Tile.Tile> etile = Grid.Current.Empty_Tile;
                if (etile.Count == 0) {
                    return;
                }

                _Tile.Tile rnt = etile[Rand.Current.Next() % etile.Count];

                _GridEvent.GridEventManager.instance.EnQueueEvent(new _GridEvent.GridEvent_Piece_Enter_Grid() {
                    ThePiece = Piece.Create_Piece(servant, Side),
                    Side = e.Side,
                    Coordinates = rnt.Coordinate,
                    source = this,
                    BattleCry = 0
                });
            }
        }
    }
}
