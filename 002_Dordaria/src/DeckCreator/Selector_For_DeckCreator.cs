/*
 * Routes pointer input on deck creator cards to the DeckCardRoot that owns them. Clicks on pieces
 * and spells go through the Card overload. Drags forward to DragOnCard with a null second
 * argument, and ending a drag counts as a click on that card.
 */
using Dordaria;
using Dordaria.Core;
using Dordaria.Core._Spell;
using Dordaria.Tutorial;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Dordaria.DeckCreator
{
	public class Selector_For_DeckCreator : _Selector.Selector
	{
		public DeckCreatorVer1 creator;

		/// <summary>
		/// 目前点击的卡，当前空的格子或之前被选中的格子
		/// </summary>
		DeckCardRoot selected;

		protected override void PointerClick(Piece target, PointerEventData eventData)
		{
			// The cast to Card lets pieces and spells share one click path.
			PointerClick((Card)target, eventData);
		}

		protected override void PointerClick(Spell target, PointerEventData eventData)
		{
			PointerClick((Card)target, eventData);
		}

		protected void PointerClick(Card target, PointerEventData eventData)
		{
			// The search starts at the card's own object and moves up, so the card must sit under
			// a DeckCardRoot.
			DeckCardRoot dr = target.GetComponentInParent<DeckCardRoot>();
			dr.ClickOnCard(target);
		}

		protected override void EndDrag(Core.Piece p, PointerEventData eventData)
		{
			p.GetComponentInParent<DeckCardRoot>().ClickOnCard(p);
		}

		protected override void Drag(Core.Piece p, PointerEventData eventData)
		{
			p.GetComponentInParent<DeckCardRoot>().DragOnCard(p, null);
		}

		protected override void EndDrag(Spell p, PointerEventData eventData)
		{
			p.GetComponentInParent<DeckCardRoot>().ClickOnCard(p);
		}

		protected override void Drag(Spell p, PointerEventData eventData)
		{
			p.GetComponentInParent<DeckCardRoot>().DragOnCard(p, null);
		}

		public override void Init()
		{
			selected = null;
		}
	}
}
