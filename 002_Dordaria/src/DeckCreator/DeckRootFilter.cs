/*
 * Decides whether a deck card entry passes the deck builder's current filter. UI callbacks grow
 * and shrink one set of accepted values per criterion through the Add/Remove methods.
 * ValideByFilter then tests the card against each criterion in turn and rejects it at the first
 * failure. For owned count, cost and rarity, an empty set, or one whose size equals that
 * criterion's full option count (4, 11, 5), applies no constraint.
 */
using System;
using System.Collections.Generic;
using CustomPrint;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Dordaria.DeckCreator
{
	public class DeckRootFilter : MonoBehaviour
	{
		HashSet<int> ValideAttack = new HashSet<int>();
		HashSet<int> ValideRarity = new HashSet<int>();
		HashSet<int> ValideOwnNumber = new HashSet<int> {1, 2, 3 };

		[SerializeField]
		InputField keyword;

		[SerializeField]
		Dropdown search_depth;

		//图片搜索面板内的 , 是否搜索自己或中立卡
		HashSet<ShowSide> ValideOwnSide = new HashSet<ShowSide>{ ShowSide.Neutral, ShowSide.MySide };

		public Core.PieceTag selected;
		public enum ShowSide { Neutral, MySide };

		public bool ValideByFilter(DeckCardRoot dr) {
			if (!dr.Card.Can_add_to_deck)
				return false;

			// A card passes when it has the selected tag and MySide is enabled, or when it has the
			// Neutral tag and Neutral is enabled. With only Neutral enabled, a card tagged only
			// with selected is rejected.
			if( (!dr.Card.Tags.Contains(selected) || !ValideOwnSide.Contains(ShowSide.MySide))
				&& ( ! dr.Card.Tags.Contains(Core.PieceTag.Neutral) || !ValideOwnSide.Contains(ShowSide.Neutral) ) )
				return false;


			if (ValideOwnNumber.Count != 4
				&& ValideOwnNumber.Count != 0
				&& !ValideOwnNumber.Contains(dr.Own))
				return false;

			if (ValideAttack.Count != 11
				&& ValideAttack.Count != 0
				&& !ValideAttack.Contains(dr.Card.Cost) )
            {
				// Cost 10 stands for 10 or more: with 10 in the set, a card costing 12 passes even
				// though 12 is not in it.
				if (!(dr.Card.Cost > 10 && ValideAttack.Contains(10)))
                {
					return false;

				}

			}

			if (ValideRarity.Count != 5
				&& ValideRarity.Count != 0
				&& !ValideRarity.Contains(dr.Card.Rarity - 1))
				return false;

			// An empty keyword skips this test; otherwise the dropdown index is passed as the
			// search depth.
			if (keyword.text.Length != 0 && !dr.Card.ContainsKeyWord(keyword.text,search_depth.value))
				return false; 

			return true;
		}

		public void AddConstraintOnCost(int value) {
			Q.print("将消耗="+value+"加入筛选条件");
			ValideAttack.Add(value);
		}
		public void RemoveConstraintOnCost(int value)
		{
			Q.print("将消耗=" + value + "从筛选条件内去除");
			ValideAttack.Remove(value);
		}

		public void AddConstraintOnOwn(int value)
		{
			Q.print("将拥有数量="+ value + "加入筛选条件");
			ValideOwnNumber.Add(value);
		}
		public void RemoveConstraintOnOwn(int value)
		{
			Q.print("将拥有数量="+ value + "从筛选条件内去除");
			ValideOwnNumber.Remove(value);
		}

		public void AddConstraintOnRarity(int value)
		{
			Q.print("将稀有度="+ value + "加入筛选条件");
			ValideRarity.Add(value);
		}
		public void RemoveConstraintOnRarity(int value)
		{
			Q.print("将稀有度="+ value + "从筛选条件内去除");
			ValideRarity.Remove(value);
		}

		public void AddConstraintOnSide(int value)
		{
			Q.print("将阵营="+ value + "加入筛选条件");
			// The int is cast to ShowSide, so 0 means Neutral and 1 means MySide.
			ValideOwnSide.Add((ShowSide)value);
		}
		public void RemoveConstraintOnSide(int value)
		{
			Q.print("将阵营="+ value + "从筛选条件内去除");
			ValideOwnSide.Remove((ShowSide)value);
		}

		[ContextMenu("ShowFilterInfo")]
		public void ShowFilterInfo()
		{
			string info="cost:";

			foreach(var x in ValideAttack)
            {
                info += x + " ";
            }

			info += "\nRarity:";

			foreach(var x in ValideRarity)
            {
                info += x + " ";
            }

			info += "\nOwnNumber:";

			foreach (var x in ValideOwnNumber)
			{
				info += x + " ";
			}

			info += "\nSide";
			foreach (var x in ValideOwnSide)
			{
				info += (int)x+" ";
			}
			info+="\n";
			Q.print(info);
		}

		

	}
}
