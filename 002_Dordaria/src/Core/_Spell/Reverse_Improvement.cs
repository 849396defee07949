/*
 * Spell that flips the direction of stat buffs on every piece on the board, turning attack and HP
 * increases into decreases and the reverse. Excute walks all pieces in order. For each matching
 * ability it queues a removal followed by an add of the opposite buff through GridEventManager, so
 * nothing changes on the pieces until the queue runs. ShowAimingArea highlights every tile of the
 * map when a tile is hovered.
 */
using System.Collections.Generic;
using Dordaria._GridEvent;
using Dordaria._Selector;
using Dordaria.Core._Ability;
using Dordaria.Core._Tile;
using UnityEngine;
using UnityEngine.UI;

namespace Dordaria.Core._Spell
{
	public class Reverse_Improvement : Spell
	{
		public Reverse_Improvement()
		{
		}

		/// <summary>
		/// The cast target in e is not read, so pieces of both sides are affected. Abilities other
		/// than the four attack and HP buffs are left alone.
		/// </summary>
		public override void Excute(GridEvent_Cast_Spell e)
		{
			CustomPrint.Q.print(string.Concat(new object[]
			{
				"玩家",
				e.Side,
				"施放<",
				Name_Depend_On_Language,
				">"
			}), CustomPrint.Q.PrintType.normal);
			using (IEnumerator<Piece> enumerator = Grid.Current.All_Pieces_Sorted_By_Order.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					Piece p = enumerator.Current;
					// ToArray takes a snapshot of the ability list, so the loop is not disturbed
					// if the list changes while events are handled.
					foreach (Ability ability in p.Abilitylist.Ab.ToArray())
					{
						bool flag = ability is Buff_AttackUP;
						if (flag)
						{
							// The removal is queued before the replacement, so the old buff leaves
							// first. The new buff keeps ParameterX and Temporary: a temporary
							// AttackUP with ParameterX 2 becomes a temporary AttackDOWN with
							// ParameterX 2.
							GridEventManager.instance.EnQueueEvent(new GridEvent_Remove_Ability
							{
								TheAbility = ability,
								ThePiece = p
							});
							GridEventManager.instance.EnQueueEvent(new GridEvent_Add_Ability<Buff_AttackDOWN>
							{
								ThePiece = p,
								parameterX = new int?(ability.ParameterX),
								temporary = ability.Temporary,
								source = this
							});
						}
						else
						{
							bool flag2 = ability is Buff_AttackDOWN;
							if (flag2)
							{
								GridEventManager.instance.EnQueueEvent(new GridEvent_Remove_Ability
								{
									TheAbility = ability,
									ThePiece = p
								});
								GridEventManager.instance.EnQueueEvent(new GridEvent_Add_Ability<Buff_AttackUP>
								{
									ThePiece = p,
									parameterX = new int?(ability.ParameterX),
									temporary = ability.Temporary,
									source = this
								});
							}
							else
							{
								bool flag3 = ability is Buff_HPUP;
								if (flag3)
								{
									GridEventManager.instance.EnQueueEvent(new GridEvent_Remove_Ability
									{
										TheAbility = ability,
										ThePiece = p
									});
									GridEventManager.instance.EnQueueEvent(new GridEvent_Add_Ability<Buff_HPDOWN>
									{
										ThePiece = p,
										parameterX = new int?(ability.ParameterX),
										temporary = ability.Temporary,
										source = this
									});
								}
								else
								{
									bool flag4 = ability is Buff_HPDOWN;
									if (flag4)
									{
										GridEventManager.instance.EnQueueEvent(new GridEvent_Remove_Ability
										{
											TheAbility = ability,
											ThePiece = p
										});
										GridEventManager.instance.EnQueueEvent(new GridEvent_Add_Ability<Buff_HPUP>
										{
											ThePiece = p,
											parameterX = new int?(ability.ParameterX),
											temporary = ability.Temporary,
											source = this
										});
									}
								}
							}
						}
					}
				}
			}
		}

		public override void ShowAimingArea(ISelectableGridObject target)
		{
			// Clears any earlier highlight before drawing a new one, so a target that is not a
			// tile leaves the area hidden.
			this.HideAimingArea();
			Tile tile = target as Tile;
			bool flag = tile != null;
			if (flag)
			{
				List<ISelectableGridObject> list = new List<ISelectableGridObject>();
				// The wholemap type with -1 coordinates yields groups of cells, and each cell is
				// turned into its tile for highlighting.
				foreach (List<IntPair> list2 in Piece.Calculateattackrange(Attacktypes.wholemap, -1, -1))
				{
					using (List<IntPair>.Enumerator enumerator2 = list2.GetEnumerator())
					{
						while (enumerator2.MoveNext())
						{
							IntPair intPair = enumerator2.Current;
							list.Add(Grid.Current.Tilelist[intPair.x, intPair.y]);
						}
					}
				}
				Grid.Current.ShowAttackTarget(list);
			}
		}
	}
}
