/*
 * Shows one side's hero skills as a UI bar and hides them again. Each side is expected to have one
 * instance, found by its Side value through the static Side0 and Side1 lookups. Show moves the
 * hero's skill objects under the bar, stacks them and tints each one by availability. Hide makes
 * every child graphic invisible and stops it receiving clicks.
 */
using UnityEngine;
using Dordaria.Core;
using DG.Tweening;
using UnityEngine.UI;
using System.Linq;
using CustomPrint;
using Dordaria.Core._Skill;
namespace Dordaria.Animation.UIAnimation
{
    public class Skill_Bar : MonoBehaviour
    {
        private int side;
        /// <summary>
        /// 用来识别这是哪一方的英雄技能
        /// </summary>
        public int Side
        {
            get
            {
                return side;
            }
            set
            {
                side = value;
            }
        }
        /// <summary>
        /// 设置前需要先设置英雄
        /// </summary>
        private bool Visible
        {
            set
            {
            }
        }
        private static Skill_Bar side0;
        private static Skill_Bar side1;
        public static Skill_Bar Side0
        {
            get
            {
                if(side0==null)
                {
                    // The instance is looked up only when the cached one is null, which in Unity
                    // includes a destroyed object. If no Skill_Bar in the scene has Side 0, First
                    // throws.
                    side0=FindObjectsOfType<Skill_Bar>().First(x=>x.Side==0);
                }
                return side0;
            }
        }
        public static Skill_Bar Side1
        {
            get
            {
                if(side1==null)
                {
                    side1=FindObjectsOfType<Skill_Bar>().First(x=>x.Side==1);
                }
                return side1;
            }
        }
        /// <summary>
        /// Builds a new two-element array on each access, in side order, triggering the lazy
        /// lookups if needed.
        /// </summary>
        public static Skill_Bar[] Skill_Bars=>new Skill_Bar[] { Side0, Side1 };
        [SerializeField]
        private Transform bar;
        public void Show(Hero hero)
        {
            Q.print("显示英雄技能："+hero.Hero_Name_Depend_On_Language);
            //重置颜色
            var gs=GetComponentsInChildren<Graphic>();
            
            foreach(var g in gs)
            {
                //resetColor
                g.color=new Color(1, 1, 1,0.6f);
            }

            var etms=hero.Skills.Skills;
            for(int i=0;i<etms.Count;i++)
            {
                etms[i].transform.SetParent(bar);
                // Stacks skills by index in local units, so the third skill sits at y = 2.
                etms[i].transform.localPosition=new Vector3(0,i);
                etms[i].GetComponent<Graphic>().raycastTarget=true;
                // A skill is fully opaque white when it can be used or its per-game limit is
                // exactly 0; otherwise it is greyed to 0.6.
                etms[i].GetComponent<Graphic>().color=
                    (etms[i].Available_to_use||etms[i].Use_per_game==0)?new Color(1,1,1,1):new Color(0.6f,0.6f,0.6f,1);
            }
        }
        /// <summary>
        /// 不能设置隐藏前不先清除
        /// </summary>
        public void Hide()
        {
            //需要重新全部隐藏
            var gs=GetComponentsInChildren<Graphic>();
            foreach(var g in gs)
            {
                //resetColor
                g.color=new Color(0, 0,0, 0);
                // Turning off raycastTarget stops the hidden graphics from catching pointer
                // events; Show turns it back on for the skills only.
                g.raycastTarget=false;
            
            }
        }
    }
}
