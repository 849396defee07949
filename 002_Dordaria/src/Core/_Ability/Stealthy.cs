/*
 * Keeps its owner out of target lists until the owner has attacked, and dims or brightens the
 * piece's image to show that state. Register ties Switch_Color to the owner's AttackedListener,
 * which queues the color tween on Performance. Excute always dims.
 */
using System.Collections;

using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;
using Dordaria._GridEvent;
using Dordaria.Animation.UIAnimation;


namespace Dordaria.Core._Ability
{
    //潜行攻击
    public class Stealthy : Ability
    {

        public Stealthy()
        {
        }

        //获得此能力时移除其他目标选择能力
        public override void OnAdd()
        {
            Me.Abilitylist.RemoveAll(a => { return a.IsTargetSelectAbility && a != this; });
        }

        //如果不是潜袭者自己攻击就排除选择目标
        public override void Judge_Attack_Range(Piece attacker, Piece.Selected_Attack_Target targets)
        {
            // While Me.Attacked is false the owner is removed from the candidate targets, whoever
            // the attacker is.
            if (!Me.Attacked)
            {
                targets.RemoveAll(p => p == Me);
            }
        }

        //被触发时切换颜色
        public override void Excute(GridEvent e)
        {
            Switch_Color(false);
        }

        public override void AfterEvent(GridEvent e)
        {
        }

        public override void Register()
        {
            Me.AttackedListener += Switch_Color;
        }

        public override void Disregister()
        {
            Me.AttackedListener -= Switch_Color;
        }

        private void Switch_Color(bool attacked)
        {
            Performance.Adds(Performe(Me, attacked));
        }

        //变暗 
        //变亮
        private IEnumerator Performe(Piece p, bool attacked)
        {
            // The image turns gray 0.6 when not attacked and white when attacked, over 0.3 s.
            // Performing is cleared at once, so the next performance can start while this tween
            // still runs.
            p.GetComponent<Image>().DOColor(!attacked ? new Color(0.6f, 0.6f, 0.6f) : new Color(1f, 1f, 1f), 0.3f);
            Performance.Performing = false;
            yield return null;
        }
    }
}
