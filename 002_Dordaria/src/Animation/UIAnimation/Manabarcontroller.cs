/*
 * Tracks mana crystals for two sides, the local one and the enemy, as a current count and a
 * maximum that is capped at 10. Increase, Use and Regenerate change the counts at once and then
 * queue coroutines on Grid.Current.Perfo. The first queued coroutine animates the crystal slots
 * between the old and new value, and a Refresh that follows writes both counts to the labels.
 * Every queued coroutine sets Performance.Performing to false before it yields. Notenough and
 * Switchturn change the visuals directly, without queuing anything.
 */
using Dordaria.Core;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Dordaria.Animation.UIAnimation
{
    public class Manabarcontroller : MonoBehaviour
    {
        public PlayerUIElementManager ui;
        /// <summary>
        /// Crystal views for the local side, indexed by slot; since the maximum is capped at 10,
        /// the loops reach indices 0 to 9. ecris plays the same role for the enemy.
        /// </summary>
        [SerializeField]
        private List<Cristalcontroller> cris;
        [SerializeField]
        private List<Cristalcontroller> ecris;
        /// <summary>
        /// Maximum crystals per side, from 0 to 10; cristalnb and ecristalnb below hold how many
        /// are currently available.
        /// </summary>
        private int maxcristalnb = 0;
        private int maxecristalnb = 0;
        private int cristalnb = 0;
        private int ecristalnb = 0;
        [SerializeField]
        private TextMeshProUGUI tcristalnb;
        [SerializeField]
        private TextMeshProUGUI tecristalnb;

        [SerializeField]
        private Sprite blue;
        [SerializeField]
        private Sprite red;

        public int Cristalnb
        {
            get
            {
                return cristalnb;
            }
        }

        public int Ecristalnb
        {
            get
            {
                return ecristalnb;
            }
        }

        void Start()
        {

        }

        void Update()
        {
        

        }
        /// <summary>
        /// Shows the counts passed in when it was queued, not the live fields, so each label update
        /// matches the moment its action was queued.
        /// </summary>
        private IEnumerator Refresh(int enemy, int my)
        {
            tcristalnb.text = my.ToString();
            tecristalnb.text = enemy.ToString();
            Performance.Performing = false;
            yield return null;
        }
        /// <summary>
        /// Raises the maximum by n, capped at 10, and also the current count when fill is set.
        /// Example: maximum 8 and n 3 give a new maximum of 10 with tmp 8, so slots 8 and 9 are
        /// animated. If the maximum is already 10, only the Refresh is queued.
        /// </summary>
        public void Increase(int n, bool enemy = false, bool fill = false)
        {
            if (enemy == true)
            {
                if (maxecristalnb < 10)
                {
                    int tmp = maxecristalnb;
                    maxecristalnb = Mathf.Min(maxecristalnb + n, 10);
                    if (fill)
                        ecristalnb = Mathf.Min(ecristalnb + n, 10);
                    Grid.Current.Perfo.Add(Pincrease(enemy,tmp,maxecristalnb,fill));
                }
            }
            else
            {
                if (maxcristalnb < 10)
                {
                    int tmp = maxcristalnb;
                    maxcristalnb = Mathf.Min(maxcristalnb + n, 10);
                    if (fill)
                        cristalnb = Mathf.Min(cristalnb + n, 10);
                    for (int i = tmp; i < maxcristalnb; i++)
                    {
                        if (fill)
                            cris[i].appearfill();
                        else
                            cris[i].appear();
                    }
                    Grid.Current.Perfo.Add(Pincrease(enemy,tmp,maxcristalnb,fill));
                }
            } Grid.Current.Perfo.Add(Refresh(ecristalnb, cristalnb));
        }
        /// <summary>
        /// The parameter maxecristalnb is the new maximum passed in and hides the field of the same
        /// name; slots from tmp up to that value minus one appear, either filled or empty.
        /// </summary>
        private IEnumerator Pincrease(bool enemy,int tmp,int maxecristalnb,bool fill)
        {
            if (enemy == true)
            {
                for (int i = tmp; i < maxecristalnb; i++)
                {
                    if (fill)
                        ecris[i].appearfill();
                    else
                        ecris[i].appear();
                }
            }
            else
            {
                for (int i = tmp; i < maxecristalnb; i++)
                {
                    if (fill)
                        cris[i].appearfill();
                    else
                        cris[i].appear();
                }
            }
            Performance.Performing = false;
            yield return null;
        }


        /// <summary>
        /// Subtracts n from the chosen side at once. Puse then fades from the old count downward: a
        /// count of 5 with n 2 fades slots 4 and 3.
        /// </summary>
        public void Use(int n, bool enemy = false)
        {
            if (enemy == true)
            {
                int tmp = ecristalnb;
                ecristalnb -= n;

                Grid.Current.Perfo.Add(Puse(enemy, tmp, ecristalnb));
            }
            else
            {
                int tmp = cristalnb;
                cristalnb -= n;
                Grid.Current.Perfo.Add(Puse(enemy, tmp, cristalnb));
            }
            Grid.Current.Perfo.Add(Refresh(ecristalnb, cristalnb));
        }
        /// <summary>
        /// The parameter cristalnb is the post-use count and hides the field; slot i-1 fades for
        /// each i from tmp down to cristalnb+1.
        /// </summary>
        private IEnumerator Puse(bool enemy,int tmp,int cristalnb)
        {
            if (enemy == true)
            {
                for (int i = tmp; i > cristalnb; i--)
                {
                    ecris[i - 1].fade();
                }
            }
            else
            {
                for (int i = tmp; i > cristalnb; i--)
                {
                    cris[i - 1].fade();
                }
            }
            Performance.Performing = false;
            yield return null;
        }

        /// <summary>
        /// Refills up to the maximum. Example: current 2, maximum 6 and n 3 give end 5, so slots 2,
        /// 3 and 4 reset. The coroutine is queued with the old count as its start before the field
        /// is overwritten, and that order is needed for the range to be right.
        /// </summary>
        public void Regenerate(int n, bool enemy = false)
        {
            if (enemy == true)
            {
                int end = Mathf.Min(maxecristalnb, ecristalnb + n);
                Grid.Current.Perfo.Add( Pregenerate(end,enemy,ecristalnb));
                ecristalnb = end;
            }
            else
            {
                int end = Mathf.Min(maxcristalnb, cristalnb + n);
                Grid.Current.Perfo.Add( Pregenerate(end, enemy, cristalnb));
                cristalnb = end;
            }

            Grid.Current.Perfo.Add(Refresh(ecristalnb, cristalnb));
        }
        private IEnumerator Pregenerate(int end,bool enemy,int start)
        {
            if (enemy == true)
            {
                for (int i = start; i < end; i++)
                {
                    ecris[i].reset();
                }
            }
            else
            {
                for (int i = start; i < end; i++)
                {
                    cris[i].reset();
                }
            }
            Performance.Performing = false;
            yield return null;
        }

        /// <summary>
        /// Local side only and not queued: filled slots and empty slots below the maximum each get
        /// their own warning animation.
        /// </summary>
        public void Notenough()
        {
            for (int i = 0; i < cristalnb; i++)
            {
                cris[i].notenoughfill();
            }
            for (int i = cristalnb; i < maxcristalnb; i++)
            {
                cris[i].notenoughempty();
            }
        }

        /// <summary>
        /// Any colour other than blue selects the red sprite.
        /// </summary>
        public void Switchturn(SideColor c)
        {
            if (c == SideColor.blue)
                GetComponent<Image>().sprite = blue;
            else
                GetComponent<Image>().sprite = red;
        }
    }
}
