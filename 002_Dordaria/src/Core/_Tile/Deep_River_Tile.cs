/*
 * Deep river tile that slows whatever piece stands on it, adjusts the elemental damage that piece
 * takes, turns into a glacier after a strong ice hit, and kills its occupant at the end of each
 * battle phase. OnPieceChange queues a tile effect carrying the old and new occupant. Excute then
 * moves the Slow ability from one to the other and remembers the added one in previous_slow.
 * Register subscribes to damage before it resolves and to phase end after. BeforeEvent edits
 * damage directly, while AfterEvent queues the phase-end effect.
 */
using System;
using System.Collections.Generic;
using Dordaria._GridEvent;
using Dordaria.Core._Ability;
using UnityEngine;

namespace Dordaria.Core._Tile
{
	public class Deep_River_Tile : Tile
	{
		/// <summary>
		/// The Slow added to the latest occupant, set through the add-ability callback so it can be
		/// removed when that piece leaves. It stays null until the callback runs.
		/// </summary>
		private Ability previous_slow;

		[SerializeField]
		[Tooltip("受到火焰伤害时的减少的伤害")]
		private int fire_damage_minus = 1;

		[SerializeField]
		[Tooltip("受到雷电伤害时的增加的伤害")]
		private int lightning_damage_add = 1;

		[SerializeField]
		[Tooltip("转化成冰川需要受到的单次冰系伤害")]
		private int ice_damage_request = 3;

		public Deep_River_Tile()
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

		public override void BeforeEvent(GridEvent e)
		{
			bool flag = e is GridEvent_Damage;
			if (flag)
			{
				GridEvent_Damage gridEvent_Damage = e as GridEvent_Damage;
				bool flag2 = gridEvent_Damage.Victim == this.Piece;
				if (flag2)
				{
					bool flag3 = gridEvent_Damage.Damage_Types.Contains(DamageType.fire);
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
							"效果，受到的火焰伤害减少了",
							this.fire_damage_minus,
							"点"
						}), CustomPrint.Q.PrintType.normal);
						gridEvent_Damage.Damage -= this.fire_damage_minus;
					}
					bool flag4 = gridEvent_Damage.Damage_Types.Contains(DamageType.Lightning);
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
							"效果，受到的冰冻伤害增加了",
							this.lightning_damage_add,
							"点"
						}), CustomPrint.Q.PrintType.normal);
						gridEvent_Damage.Damage += this.lightning_damage_add;
					}
					// The ice threshold reads Damage after the fire and lightning changes above.
					// An ice and fire hit of 4 becomes 3 and still transforms, while one of 3
					// becomes 2 and does not. The transformation is only queued, so this hit still
					// resolves on the river.
					bool flag5 = gridEvent_Damage.Damage_Types.Contains(DamageType.ice) && gridEvent_Damage.Damage >= this.ice_damage_request;
					if (flag5)
					{
						CustomPrint.Q.print(this.Description.Name + "(" + this.x + "," + this.y + ")转化成冰川", CustomPrint.Q.PrintType.warning);
						GridEventManager.instance.EnQueueEvent(new GridEvent_Tile_Transformation
						{
							TheTile = this,
							TileType = Tile.Glacier
						});
					}
				}
			}
		}

		public override void AfterEvent(GridEvent e)
		{
			bool flag = e is GridEvent_After_Battle_Phase_End;
			if (flag)
			{
				GridEvent_After_Battle_Phase_End gridEvent_After_Battle_Phase_End = e as GridEvent_After_Battle_Phase_End;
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

		protected override void OnPieceChange(Piece oldp, Piece newp)
		{
			// Queued on every occupant change, including a piece leaving with no replacement.
			GridEvent_TileEffect gridEvent_TileEffect = new GridEvent_TileEffect
			{
				TheTile = this,
				Parameter_event = null
			};
			gridEvent_TileEffect.addition_parameter = new List<object>();
			gridEvent_TileEffect.addition_parameter.Add(oldp);
			gridEvent_TileEffect.addition_parameter.Add(newp);
			GridEvent e = gridEvent_TileEffect;
			// The self-reference lets Excute see a GridEvent_TileEffect and read
			// addition_parameter, with index 0 as the old occupant and index 1 as the new one.
			gridEvent_TileEffect.Parameter_event = e;
			GridEventManager.instance.EnQueueEvent(e);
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
					Piece piece2 = gridEvent_TileEffect.addition_parameter[1] as Piece;
					// Removal needs both a leaving piece and a remembered Slow.
					bool flag3 = piece != null && this.previous_slow != null;
					if (flag3)
					{
						GridEventManager.instance.EnQueueEvent(new GridEvent_Remove_Ability
						{
							ThePiece = piece,
							TheAbility = this.previous_slow
						});
					}
					bool flag4 = piece2 != null;
					if (flag4)
					{
						// The callback stores the Slow instance actually created, so the next
						// occupant change removes exactly that ability.
						GridEventManager.instance.EnQueueEvent(new GridEvent_Add_Ability<global::Dordaria.Core._Ability.Slow>
						{
							ThePiece = piece2,
							source = this,
							callback = delegate(Ability ab)
							{
								this.previous_slow = ab;
							}
						});
					}
				}
			}
			else
			{
				// The phase-end effect kills the occupant outright instead of dealing damage. It
				// is rechecked because the piece may have left since the effect was queued.
				bool flag5 = e is GridEvent_After_Battle_Phase_End && this.Piece != null;
				if (flag5)
				{
					CustomPrint.Q.print(this.Description.Name + "(" + this.x + "," + this.y + ") 发动灼烧效果", CustomPrint.Q.PrintType.normal);
					GridEventManager.instance.EnQueueEvent(new GridEvent_Death
					{
						Victim = this.Piece,
						source = this
					});
				}
			}
		}

		public override void JugeAvailable(AvailableTargetJugement[,] mat)
		{
			base.JugeAvailable(mat);
			// Adds the Deep_River reason to this cell's refusal list after the base check runs.
			mat[this.x, this.y].refuse_raison.Add(Tile.Deep_River);
		}
	}
}
