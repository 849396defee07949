/*
 * Burning forest tile that changes the damage taken by the piece standing on it and burns that
 * piece at the end of each battle phase. Register subscribes to damage events before they resolve
 * and to battle-phase-end events after; DisRegister must undo both. BeforeEvent runs a tile effect
 * at once for damage aimed at the occupant, while AfterEvent queues one at phase end. Excute
 * handles both kinds.
 */
using System;
using System.Collections.Generic;
using Dordaria._GridEvent;
using UnityEngine;

namespace Dordaria.Core._Tile
{
	public class Burning_Forest_Tile : Tile
	{
		/// <summary>
		/// Compared with Rand.Current.Next99(); with the default 30, a roll below 30 dodges.
		/// </summary>
		[SerializeField]
		[Tooltip("回避率")]
		private int dodge_chance = 30;

		[SerializeField]
		[Tooltip("受到火焰伤害时的增加的伤害")]
		private int fire_damage_add = 1;

		[SerializeField]
		[Tooltip("受到冰冻伤害时的减少的伤害")]
		private int ice_damage_minus = 1;

		[SerializeField]
		[Tooltip("回合结束时将会受到的火焰伤害")]
		private int burn_damage = 2;

		public Burning_Forest_Tile()
		{
		}

		public override void Register()
		{
			GridEvent_Damage.instance.RegisterBefore(this);
			GridEvent_After_Battle_Phase_End.instance.RegisterAfter(this);
		}

		public override void DisRegister()
		{
			GridEvent_Damage.instance.DisregisterBefore(this);
			GridEvent_After_Battle_Phase_End.instance.DisregisterAfter(this);
		}

		public override void AfterEvent(GridEvent e)
		{
			bool flag = e is GridEvent_After_Battle_Phase_End;
			if (flag)
			{
				GridEvent_After_Battle_Phase_End gridEvent_After_Battle_Phase_End = e as GridEvent_After_Battle_Phase_End;
				// An empty tile queues nothing at phase end.
				bool flag2 = this.Piece != null;
				if (flag2)
				{
					CustomPrint.Q.print(string.Concat(new object[]
					{
						this.Description.Name,
						"(",
						this.x,
						",",
						this.y,
						") 触发灼烧效果，目标:",
						this.Piece.Piece_Name_Depend_On_Language,
						"(",
						this.Piece.X,
						",",
						this.Piece.Y,
						")"
					}), CustomPrint.Q.PrintType.normal);
					GridEventManager.instance.EnQueueEvent(new GridEvent_TileEffect
					{
						TheTile = this,
						Parameter_event = gridEvent_After_Battle_Phase_End
					});
				}
			}
		}

		public override void BeforeEvent(GridEvent e)
		{
			bool flag = e is GridEvent_Damage;
			if (flag)
			{
				GridEvent_Damage theEvent = e as GridEvent_Damage;
				// Only damage aimed at the current occupant matters.
				bool flag2 = theEvent.Victim == this.Piece;
				if (flag2)
				{
					CustomPrint.Q.print(this.Description.Name + "(" + this.x + "," + this.y + ") 触发受到伤害效果", CustomPrint.Q.PrintType.normal);
					// Run immediately rather than queued, so the damage event is changed before it
					// resolves.
					new GridEvent_TileEffect
					{
						TheTile = this,
						Parameter_event = theEvent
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
					// Only damage from a Piece can be dodged. A dodge sets Miss and skips the fire
					// and ice adjustments.
					bool flag3 = gridEvent_Damage.source is Piece && Rand.Current.Next99() < this.dodge_chance;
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
						// The fire and ice checks are independent: fire 3 becomes 4, ice 3 becomes
						// 2, and a hit typed as both stays at 3.
						bool flag4 = gridEvent_Damage.Damage_Types.Contains(DamageType.fire);
						if (flag4)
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
								"效果，受到的火焰伤害增加了",
								this.fire_damage_add,
								"点"
							}), CustomPrint.Q.PrintType.normal);
							gridEvent_Damage.Damage += this.fire_damage_add;
						}
						bool flag5 = gridEvent_Damage.Damage_Types.Contains(DamageType.ice);
						if (flag5)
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
								"效果，受到的冰冻伤害减少了",
								this.ice_damage_minus,
								"点"
							}), CustomPrint.Q.PrintType.normal);
							gridEvent_Damage.Damage -= this.ice_damage_minus;
						}
					}
				}
			}
			else
			{
				// Rechecked because the piece may have left between queueing and execution.
				bool flag6 = e is GridEvent_After_Battle_Phase_End && this.Piece != null;
				if (flag6)
				{
					CustomPrint.Q.print(this.Description.Name + "(" + this.x + "," + this.y + ") 发动灼烧效果", CustomPrint.Q.PrintType.normal);
					// The burn is typed fire, so if it passes through this tile's BeforeEvent it
					// also gets the fire bonus; with the defaults, 2 becomes 3.
					GridEventManager.instance.EnQueueEvent(new GridEvent_Damage
					{
						Victim = this.Piece,
						source = this,
						Damage = this.burn_damage,
						Damage_Types = new List<DamageType>
						{
							DamageType.fire
						}
					});
				}
			}
		}
	}
}
