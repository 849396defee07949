/*
 * Guard cuts damage that a piece deals to its own piece. BeforeEvent, hooked by Register on
 * GridEvent_Damage, builds an apply event and runs it in place, so the reduction lands before the
 * damage resolves. Excute subtracts ParameterX from the damage and adds a particle performance to
 * Grid.Current.Perfo.
 */
using UnityEngine;
using System.Collections;
using Dordaria._GridEvent;

//观战：受到眷属造成的伤害时，本格伤害降低X点

namespace Dordaria.Core._Ability
{
    public class Guard :Ability
    {
        public Guard() { }

        public override void Excute(GridEvent e)
        {
            if (e is GridEvent_Damage)
            {
                GridEvent_Damage _e = (GridEvent_Damage)e;
                // Damage whose source is not a Piece is left unchanged.
                if (_e.Victim == Me && _e.source is Piece)
                {
                    CustomPrint.Q.print(Me.Piecename + "(" + Me.X + "," + Me.Y + ")结算<" + AbilityName + ">，伤害降低了" + ParameterX + "点");
                    Grid.Current.Perfo.Add(Performe(Grid.Current.Perfo, Me.transform));
                    // The result is clamped at zero. Example: 3 damage with ParameterX 5 becomes
                    // 0, while 7 becomes 2.
                    _e.Damage = Mathf.Max(0, _e.Damage - ParameterX);
                }
            }
        }
        public override void BeforeEvent(GridEvent e)
        {
            if (e is GridEvent_Damage)
            {
                GridEvent_Damage _e = (GridEvent_Damage)e;
                if (_e.Victim == Me && _e.source is Piece)
                {
                    CustomPrint.Q.print(Me.Piecename + "(" + Me.X + "," + Me.Y + ")触发<" + AbilityName + ">");

                    GridEvent_Apply_Ability ability = new GridEvent_Apply_Ability();
                    ability.TheAbility = this;
                    ability.Parameter_event = _e;
                    ability.Excute();//插队执行这次姿态发动
                }
            }
        }
        public override void Register()
        {
            GridEvent_Damage.instance.RegisterBefore(this);
        }
        public override void Disregister()
        {
            GridEvent_Damage.instance.DisregisterBefore(this);
        }

        IEnumerator Performe(Animation.UIAnimation.Performance perfo, Transform trs)
        {
            // particle is an inherited field; its clone is placed at the given transform's
            // position with no offset.
            GameObject obj = GameObject.Instantiate(particle.gameObject);
            obj.transform.position = trs.position + new Vector3(0, 0, 0);
            obj.GetComponent<ParticleSystem>().Play();
            yield return new WaitForSeconds(0.5f);
            // Clearing performing after half a second lets the performance queue move on. The
            // particle object lingers until DelayDestroy with 30 removes it.
            perfo.performing = false;
            StartCoroutine(GlobalConstants.DelayDestroy(obj, 30));
            yield return null;
        }
    }
}
