/*
 * Narrows a piece's attack targets to those matching judgement, but only when at least one target
 * matches. Otherwise the list is left unchanged, so the piece still has targets. The description
 * is a localized prefix followed by judgement's text.
 */
using UnityEngine;
using System.Collections.Generic;
using Dordaria.Other.Multiple_Language_Support;
using Dordaria._GridEvent;
using Dordaria.Animation.UIAnimation;

namespace Dordaria.Core._Ability
{
    public class Priority_Target : Ability
    {
        public Piece_Judgement judgement = new Piece_Judgement();
        public override string Description
        {
            get
            {
                string str = string.Empty;
                str += new Multiple_Language_String("优先攻击", "hand").Value;
                str += judgement.ToString();
                return str;
            }
        }

        public override void Judge_Attack_Range(Piece attacker, Piece.Selected_Attack_Target targets)
        {
            List<Piece> tmp = targets;
            if (tmp.Exists((Piece x) => { return judgement.Match(x,Me,tmp); }))
            {
                targets.RemoveAll((Piece x) => { return !judgement.Match(x, Me, tmp); });
            }
        }
    }

}
