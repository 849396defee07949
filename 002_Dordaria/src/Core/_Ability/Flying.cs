/*
 * Flying lets its piece be placed on hazardous tiles and survive them. JugeAvailable widens target
 * selection so the three hazard tiles no longer refuse the piece. BeforeEvent, hooked by Register
 * on GridEvent_TileEffect, spots a hazard effect on Me's own tile and runs an apply event in
 * place. Excute is where that effect is marked unsuccessful.
 */
using Dordaria._GridEvent;
using UnityEngine;
using Dordaria.Core._Tile;
using System.Collections.Generic;

//飞行：眷属可以瞬移至地图上的任意方块。（不能落于深渊，极渊，熔岩）

namespace Dordaria.Core._Ability
{
    public class Flying:Ability
    {
        public Flying() { }
        public override void JugeAvailable(AvailableTargetJugement[,] mat)
        {
            foreach(var item in mat)
            {
                // The names are plain strings, so they must match the refusal reasons the tiles
                // report. Every cell of the matrix gets the same three entries.
                item.ignore_refuse_raison.AddRange(new HashSet<string>() { "Abyss_Tile", "Deep_River_Tile", "Lava_Tile" });
            }
        }

        public override void Excute(GridEvent e)
        {
            if (e is GridEvent_TileEffect)
            {
                GridEvent_TileEffect _e = e as GridEvent_TileEffect;

                if (_e.TheTile.Piece == Me)
                {
                    if (_e.TheTile is Abyss_Tile||_e.TheTile is Deep_River_Tile||_e.TheTile is Lava_Tile)
                    {
                        // Clearing successful is what stops the tile's effect. Other tile types,
                        // or tiles holding another piece, pass through untouched.
                        _e.successful = false;
                    }
                }
            }
        }

        public override void BeforeEvent(GridEvent e)
        {
            if (e is GridEvent_TileEffect)
            {
                GridEvent_TileEffect _e = e as GridEvent_TileEffect;

                if (_e.TheTile.Piece == Me)
                {
                    if (_e.TheTile is Abyss_Tile || _e.TheTile is Deep_River_Tile || _e.TheTile is Lava_Tile)
                    {
                        // Runs the apply event at once, so the tile effect is cancelled before it resolves.
                        GridEvent_Apply_Ability ability = new GridEvent_Apply_Ability();
                        ability.TheAbility = this;
                        ability.Parameter_event = e;
                        ability.Excute();
                    }
                }
            }
        }

        public override void Register()
        {
             // Only the before-phase is hooked, so the cancel lands before the tile effect
             // resolves.
             GridEvent_TileEffect.instance.RegisterBefore(this); 
        }

        public override void Disregister()
        {
            GridEvent_TileEffect.instance.DisregisterBefore(this);
        }
    }
}
