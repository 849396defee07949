/*
 * Forest tile that can let its occupant dodge attacks and turns into a burning forest after a
 * strong enough fire or lightning hit on that occupant. It subscribes to damage events both before
 * and after they resolve. Each handler runs a tile effect at once, tagged with its phase. Excute
 * uses that tag to decide a dodge only Before and a transformation only After, when Damage holds
 * its final value.
 */
using System;
using Dordaria._GridEvent;
using UnityEngine;

namespace Dordaria.Core._Tile
{
	public class Forest_Tile : Tile
	{
		[SerializeField]
		[Tooltip("回避率")]
		private int dodge_chance = 30;

		[SerializeField]
		[Tooltip("转化成着火的树林需要受到的单次火系伤害")]
		private int fire_damage_request = 3;

		[SerializeField]
		[Tooltip("转化成着火的树林需要受到的单次雷系伤害")]
		private int Lightning_damage_request = 5;

		public Forest_Tile()
		{
		}

		/// <summary>
		/// Register and DisRegister must stay paired on both damage phases, and each logs a
		/// warning-level line.
		/// </summary>
		public override void Register()
		{
			CustomPrint.Q.print(string.Concat(new object[]
			{
				this.Description.Name,
				"(",
				this.x,
				",",
				this.y,
				")注册"
			}), CustomPrint.Q.PrintType.warning);
			GridEvent_Damage.instance.RegisterBefore(this);
			GridEvent_Damage.instance.RegisterAfter(this);
		}

		public override void DisRegister()
		{
			CustomPrint.Q.print(string.Concat(new object[]
			{
				this.Description.Name,
				"(",
				this.x,
				",",
				this.y,
				")反注册"
			}), CustomPrint.Q.PrintType.warning);
			GridEvent_Damage.instance.DisregisterBefore(this);
			GridEvent_Damage.instance.DisregisterAfter(this);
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
				bool flag2 = gridEvent_Damage.Victim == this.Piece;
				if (flag2)
				{
					// Only damage from a Piece can be dodged; with dodge_chance 30, a Next99 roll
					// below 30 sets Miss.
					bool flag3 = triggerType == TriggerType.Before && gridEvent_Damage.source is Piece && Rand.Current.Next99() < this.dodge_chance;
					if (flag3)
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
							"效果，闪避了伤害"
						}), CustomPrint.Q.PrintType.normal);
						gridEvent_Damage.Miss = true;
					}
					else
					{
						// Either condition is enough: fire damage of 3 or more, or lightning of 5
						// or more. Lightning of 4 does not transform the tile. Because this is
						// checked After, earlier changes to Damage are counted.
						bool flag4 = triggerType == TriggerType.After && (gridEvent_Damage.Damage_Types.Contains(DamageType.fire) && gridEvent_Damage.Damage >= this.fire_damage_request || gridEvent_Damage.Damage_Types.Contains(DamageType.Lightning) && gridEvent_Damage.Damage >= this.Lightning_damage_request);
						if (flag4)
						{
							CustomPrint.Q.print(this.Description.Name + "(" + this.x + "," + this.y + ")转化成燃烧森林", CustomPrint.Q.PrintType.warning);
							// The transformation is queued rather than applied here.
							GridEventManager.instance.EnQueueEvent(new GridEvent_Tile_Transformation
							{
								TheTile = this,
								TileType = Tile.Burning_Forest
							});
						}
					}
				}
			}
		}
	}
}
