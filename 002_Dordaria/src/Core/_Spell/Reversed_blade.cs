/*
 * Spell that makes a piece hurt itself. When the target is a piece whose Current_Postion is 0, it
 * queues damage equal to that piece's own Current_Attack, typed by parameterD; any other target
 * does nothing.
 */
using Dordaria._GridEvent;
using UnityEngine;

namespace Dordaria.Core._Spell
{
	public class Reversed_blade : Spell
	{
		public Reversed_blade()
		{
		}

		public override void Excute(GridEvent_Cast_Spell e)
		{
			Piece piece = e.target as Piece;
			bool flag = piece == null || piece.Current_Postion != 0;
			if (!flag)
			{
				CustomPrint.Q.print(string.Concat(new object[]
				{
					"玩家",
					e.Side,
					" 对 ",
					piece.Piecename,
					"(",
					piece.X,
					",",
					piece.Y,
					")施放<逆刃>"
				}), CustomPrint.Q.PrintType.normal);
				GridEventManager.instance.EnQueueEvent(new GridEvent_Damage
				{
					Victim = piece,
					source = this,
					Damage = piece.Current_Attack,
					Damage_Types = parameterD
				});
			}
		}
	}
}
