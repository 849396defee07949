/*
 * Buffs this piece on entry based on whether any ally is within its square range. Alone, it gains
 * ParameterX attack and Quick. Next to an ally, it gains twice ParameterX HP and Taunt.
 * ReplaceXYZT fills a doubled-X token in text so the shown number matches the HP case.
 */
using System;
using Dordaria._GridEvent;
using UnityEngine;

namespace Dordaria.Core._Ability
{
    public class Wild : Ability
    {
        public override void Excute(GridEvent e)
        {
            if (e is GridEvent_Piece_Enter_Grid)
            {
                var b = e as GridEvent_Piece_Enter_Grid;
                if (b.ThePiece == Me)
                {
                    CustomPrint.Q.print(Me.Piecename + "(" + Me.X + "," + Me.Y + ") 结算<" + AbilityName + ">");
                    // An empty ally list picks the aggressive branch; e.g. ParameterX = 2 gives +2
                    // attack here, or +4 HP in the other branch.
                    if (Me.SelectAllys(Attacktypes.square, false).Count == 0)
                    {
                        CustomPrint.Q.print(Me.Piecename + "(" + Me.X + "," + Me.Y + ") 的攻击力上升了" + ParameterX + "点");
                        GridEventManager y = GridEventManager.instance;
                        GridEvent_Add_Ability<Buff_AttackUP> _e = new GridEvent_Add_Ability<Buff_AttackUP>();
                        _e.ThePiece = Me;
                        _e.source = this;
                        _e.parameterX = ParameterX; //攻击力上升
                        y.EnQueueEvent(_e);
                        GridEventManager _y = GridEventManager.instance;
                        GridEvent_Add_Ability<Quick> __e = new GridEvent_Add_Ability<Quick>();
                        __e.ThePiece = Me;
                        __e.source = this;
                        _y.EnQueueEvent(__e);
                    }
                    else
                    {
                        CustomPrint.Q.print(Me.Piecename + "(" + Me.X + "," + Me.Y + ") 的生命值上升了" + ParameterX * 2 + "点");
                        GridEventManager y = GridEventManager.instance;
                        GridEvent_Add_Ability<Buff_HPUP> _e = new GridEvent_Add_Ability<Buff_HPUP>();
                        _e.ThePiece = Me;
                        _e.source = this;
                        _e.parameterX = ParameterX * 2; //生命值上升
                        y.EnQueueEvent(_e);
                        GridEventManager tmp = GridEventManager.instance;
                        GridEvent_Add_Ability<Taunt> tmp_e = new GridEvent_Add_Ability<Taunt>();
                        tmp_e.ThePiece = Me;
                        tmp_e.source = this;
                        tmp.EnQueueEvent(tmp_e);
                    }
                }
            }
        }

        /// <summary>
        /// Handles the "_X2" token here before passing the string on to the base replacement.
        /// </summary>
        public override string ReplaceXYZT(string s, int? X = null, int? Y = null, int? Z = null, Piece T = null,
            Ability A = null)
        {
            // X = 3 turns each "_X2" into "6".
            s = s.Replace("_X2", (X *2).ToString());
            return base.ReplaceXYZT(s, X, Y, Z, T, A);
        }
    }
}
