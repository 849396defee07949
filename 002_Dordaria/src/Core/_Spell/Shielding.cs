/*
 * Spell that gives a targeted piece a Shield ability with ParameterX 1, but only when the target
 * is a piece whose Current_Postion is 0. Excute hands a visual coroutine to Performance and queues
 * the ability add. The coroutine darkens the screen, plays a particle effect at the piece, then
 * restores the screen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Dordaria._GridEvent;
using Dordaria.Animation.UIAnimation;
using UnityEngine;

namespace Dordaria.Core._Spell
{
	public class Shielding : Spell
	{
		public Shielding()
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
					")施放<护盾术>"
				}), CustomPrint.Q.PrintType.normal);
				global::Dordaria.Animation.UIAnimation.Performance.Adds(this.Performe(piece.transform));
				GridEventManager.instance.EnQueueEvent(new GridEvent_Add_Ability<global::Dordaria.Core._Ability.Shield>
				{
					ThePiece = piece,
					parameterX = new int?(1),
					source = this
				});
			}
		}

		/// <summary>
		/// Lasts about two seconds. After lighting the screen it clears Performance.Performing, and
		/// it keeps the particle copy for 30 seconds before DelayDestroy removes it.
		/// </summary>
		private IEnumerator Performe(Transform trs)
		{
			Darkenscreen.Instance.Darken(0.1f);
			GameObject obj = UnityEngine.Object.Instantiate<GameObject>(this.particle.gameObject);
			obj.transform.position = trs.position + new Vector3(0f, 0f, 0f);
			obj.GetComponent<ParticleSystem>().Play();
			yield return new WaitForSeconds(2f);
			Darkenscreen.Instance.Lighted();
			global::Dordaria.Animation.UIAnimation.Performance.Performing = false;
			base.StartCoroutine(GlobalConstants.DelayDestroy(obj, 30f));
			yield return null;
			yield break;
		}
	}
}
