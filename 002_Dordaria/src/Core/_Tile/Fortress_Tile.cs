/*
 * Fortress tile that lowers damage to the piece standing on it by guard_value. Register subscribes
 * to damage events only before they resolve. BeforeEvent runs a tile effect at once, tagged
 * Before, for damage aimed at the occupant, and Excute subtracts only for that tag.
 */
using Dordaria._GridEvent;
using UnityEngine;

namespace Dordaria.Core._Tile
{
	public class Fortress_Tile : Tile
	{
		[SerializeField]
		[Tooltip("减少的伤害量")]
		private int guard_value = 1;

		public Fortress_Tile()
		{
		}

		public override void Register()
		{
			GridEvent_Damage.instance.RegisterBefore(this);
		}

		public override void DisRegister()
		{
			GridEvent_Damage.instance.DisregisterBefore(this);
		}

		public override void AfterEvent(GridEvent e)
		{
			bool flag = e is GridEvent_Damage;
			if (flag)
			{
				GridEvent_Damage theEvent = e as GridEvent_Damage;
				bool flag2 = theEvent.Victim == this.Piece;
				if (flag2)
				{
					CustomPrint.Q.print(this.Description.Name + "(" + this.x + "," + this.y + ") 触发效果", CustomPrint.Q.PrintType.normal);
					new GridEvent_TileEffect
					{
						TheTile = this,
						Parameter_event = theEvent,
						triggerType = TriggerType.After
					}.Excute();
				}
			}
		}

		public override void BeforeEvent(GridEvent e)
		{
			bool flag = e is GridEvent_Damage;
			if (flag)
			{
				GridEvent_Damage theEvent = e as GridEvent_Damage;
				bool flag2 = theEvent.Victim == this.Piece;
				if (flag2)
				{
					CustomPrint.Q.print(this.Description.Name + "(" + this.x + "," + this.y + ") 触发效果", CustomPrint.Q.PrintType.normal);
					// Run synchronously, so the reduction is applied before the damage resolves.
					new GridEvent_TileEffect
					{
						TheTile = this,
						Parameter_event = theEvent,
						triggerType = TriggerType.Before
					}.Excute();
				}
			}
		}

		public override void Excute(GridEvent e, TriggerType triggerType)
		{
			bool flag = e is GridEvent_Damage;
			if (flag)
			{
				GridEvent_Damage gridEvent_Damage = e as GridEvent_Damage;
				// The After tag is ignored, so an After-tagged effect changes nothing. With
				// guard_value 1, a hit of 3 becomes 2.
				bool flag2 = gridEvent_Damage.Victim == this.Piece && triggerType == TriggerType.Before;
				if (flag2)
				{
					CustomPrint.Q.print(string.Concat(new object[]
					{
						this.Piece.Piecename,
						"(",
						this.Piece.X,
						",",
						this.Piece.Y,
						") 受到",
						this.Description.Name,
						"效果，减少了伤害"
					}), CustomPrint.Q.PrintType.normal);
					gridEvent_Damage.Damage -= this.guard_value;
				}
			}
		}
	}
}
