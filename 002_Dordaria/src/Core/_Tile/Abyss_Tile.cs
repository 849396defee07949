/*
 * Pit tile that kills any piece moved onto it. OnPieceChange queues a tile effect carrying the
 * arriving piece, and Excute turns that effect into a death event. The tile subscribes to no
 * events, so Register, DisRegister and AfterEvent are empty. JugeAvailable also marks its own cell
 * as refused with the Abyss reason.
 */
using System.Collections.Generic;
using Dordaria._GridEvent;
using UnityEngine;

namespace Dordaria.Core._Tile
{
	public class Abyss_Tile : Tile
	{
		public Abyss_Tile()
		{
		}

		/// <summary>
		/// A piece leaving, with newp null, triggers nothing.
		/// </summary>
		protected override void OnPieceChange(Piece oldp, Piece newp)
		{
			bool flag = newp != null;
			if (flag)
			{
				CustomPrint.Q.print(string.Concat(new object[]
				{
					this.Description.Name,
					"(",
					this.x,
					",",
					this.y,
					") 触发坠落效果，目标:",
					newp.Piece_Name_Depend_On_Language,
					"(",
					newp.X,
					",",
					newp.Y,
					")"
				}), CustomPrint.Q.PrintType.normal);
				GridEvent_TileEffect gridEvent_TileEffect = new GridEvent_TileEffect
				{
					TheTile = this,
					Parameter_event = null
				};
				gridEvent_TileEffect.addition_parameter = new List<object>();
				gridEvent_TileEffect.addition_parameter.Add(newp);
				GridEvent e = gridEvent_TileEffect;
				// The effect points Parameter_event at itself, so Excute receives a
				// GridEvent_TileEffect and can read the piece stored at index 0 of
				// addition_parameter.
				gridEvent_TileEffect.Parameter_event = e;
				GridEventManager.instance.EnQueueEvent(e);
			}
		}

		public override void Register()
		{
		}

		public override void DisRegister()
		{
		}

		public override void AfterEvent(GridEvent e)
		{
		}

		public override void Excute(GridEvent e, TriggerType triggerType)
		{
			bool flag = e is GridEvent_TileEffect;
			if (flag)
			{
				GridEvent_TileEffect gridEvent_TileEffect = e as GridEvent_TileEffect;
				bool flag2 = gridEvent_TileEffect.addition_parameter != null;
				if (flag2)
				{
					Piece piece = gridEvent_TileEffect.addition_parameter[0] as Piece;
					// The death event carries this tile as its source and LastWord 0.
					GridEventManager.instance.EnQueueEvent(new GridEvent_Death
					{
						Victim = piece,
						source = this,
						LastWord = 0
					});
				}
			}
		}

		public override void JugeAvailable(AvailableTargetJugement[,] mat)
		{
			base.JugeAvailable(mat);
			mat[this.x, this.y].refuse_raison.Add(Tile.Abyss);
		}
	}
}
