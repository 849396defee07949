/*
 * Unsummon is a skill that returns a piece on the grid to a hand. Friendly pieces are always
 * allowed; enemy pieces are allowed only when their cost does not exceed the current crystal count
 * on Grid.Current's mana bar. GetAvailableTarget scans every tile and applies the same cost rule,
 * so the selectable pieces match what Excute accepts. The destination hand is Ehand when the
 * piece's side differs from Grid.Current.Side, and Hand otherwise.
 */
using System.Collections.Generic;
using UnityEngine;
using Dordaria._Selector;
using Dordaria.Core._Tile;

namespace Dordaria.Core._Skill {
public class Unsummon : Skill {
    public Unsummon() : base() {
    } public override void Excute(_GridEvent.GridEvent e) {
        if (e is _GridEvent.GridEvent_Use_Skill) {
            _GridEvent.GridEvent_Use_Skill vSkill = (e as _GridEvent.GridEvent_Use_Skill);
            if (vSkill.TheSkill == this) {
                Piece target = vSkill.target as Piece;
                if (target == null || target.Current_Postion != CardState.Grid) {
                    return;
                }
                // For example, an enemy piece costing 5 with 4 crystals fails, while one costing 4
                // goes ahead. Friendly pieces skip this check entirely.
                if (target.Side != vSkill.Side && target.Cost > Grid.Current.Ui.manabar.Cristalnb) {
                    print("unsummon释放失败，水晶不够");
                    return;
                }
                print("玩家" + vSkill.Side + " 对 " + target.X + "," + target.Y + ")施放<" + this.Skill_Name_Depend_On_Language + ">");

                Grid grid = Grid.Current;
                // The hand is picked relative to the grid's own side, not the caster's side, so
                // each piece goes back to the hand of its owner.
                _GridEvent.GridEventManager.instance.EnQueueEvent(new _GridEvent.GridEvent_Piece_Return_To_Storage() {
                    ThePiece = target,
                    TheStorage = target.Side != grid.Side ? grid.Ehand : grid.Hand
                });
            }
        }
    }

    public override List<ISelectableGridObject> GetAvailableTarget() {
        List<ISelectableGridObject> 
            result = new List<ISelectableGridObject>();

        // The two array dimensions bound the scan, so every tile is visited once.
        Tile[,] ta = Grid.Current.Tilelist;
        int x = ta.GetLength(0), y = ta.GetLength(1);
        for (int i = 0; i < x; i++) {
            for (int j = 0; j < y; j++) {
                
                Tile tile = ta[i, j];

                if (tile.Piece != null) {

                    // Expensive enemy pieces are left out of the targets, and pieces on this
                    // hero's side are always included.
                    if (tile.Piece.Side != Me.Side && tile.Piece.Cost > Grid.Current.Ui.manabar.Cristalnb) {
                        continue;
                    }
                    result.Add(tile.Piece);
                }
            }
        }

        return result;
    }
}
}
