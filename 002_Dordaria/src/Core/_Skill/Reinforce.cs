/*
 * Reinforce is a skill cast on a tile. It queues a newly created "recuit" piece for the hero's
 * side to enter the grid there with BattleCry 0, and any target that is not a tile is ignored.
 */
using UnityEngine;

namespace Dordaria.Core._Skill {
public class Reinforce : Skill {
    public Reinforce() : base() {
    } public override void Excute(_GridEvent.GridEvent e) {
        if (e is _GridEvent.GridEvent_Use_Skill) {
            _GridEvent.GridEvent_Use_Skill vSkill = (e as _GridEvent.GridEvent_Use_Skill);
            if (vSkill.TheSkill == this) {
                Core._Tile.Tile tile = vSkill.target as Core._Tile.Tile;
                if (tile == null) {
                    return;
                }
                print("玩家" + vSkill.Side + "施放<" + this.Skill_Name_Depend_On_Language + ">");

                // A fresh piece is created on every cast, so repeated uses summon separate pieces,
                // unlike Pioneer, which reuses one linked piece.
                _GridEvent.GridEventManager.instance.EnQueueEvent(new _GridEvent.GridEvent_Piece_Enter_Grid() {
                    ThePiece = Piece.Create_Piece("recuit", Me.Side, null, this),
                    BattleCry = 0,
                    Side = vSkill.Side,
                    Coordinates = tile.Coordinate
                });
            }
        }
    }
}

}
