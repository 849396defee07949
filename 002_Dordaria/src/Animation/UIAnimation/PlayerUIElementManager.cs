/*
 * Holds the battle HUD: hp bars, counters, the end-turn button, skill bars, and the win and lose
 * effects. Runs coroutines that animate hp changes, turn switches and the end of a match. A side
 * number is compared with Grid.Current.Side to pick the own or the enemy widget. Each coroutine
 * releases the shared Performance.Performing flag when its visible part is done, so the caller can
 * start the next performance; PEndTurn instead clears the flag of the Performance passed to it.
 * Init must run before the turn-switch coroutines, because it replaces the particle prefabs with
 * parented clones.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using Dordaria.Audio;
using UnityEngine.UI;
using Dordaria.Core;
using Dordaria.Other;
using Dordaria.Other.Multiple_Language_Support;
using UnityEngine.Events;

namespace Dordaria.Animation.UIAnimation
{
    public class PlayerUIElementManager : MonoBehaviour
    {
        public Transform Back, Front;
        [Header("生命值")]
        /// <summary>
        /// 我方生命值text
        /// </summary>
        public TextMeshProUGUI hptext;
        public TextMeshProUGUI ehptext;
        /// <summary>
        /// Local x offset of a bar at zero hp; full hp puts the bar at x 0. For example, 50% hp
        /// gives x = 0.5 * 1.9 = 0.95.
        /// </summary>
        public float hpBarMoveRate = 1.9f;

        /// <summary>
        /// 绿色血条我方
        /// </summary>
        public Transform greenHpbar;
        /// <summary>
        /// 绿色血条敌方
        /// </summary>
        public Transform greenEhpbar;
        /// <summary>
        /// 我方血条条
        /// </summary>
        public Transform hpbar;
        /// <summary>
        /// 敌方血条
        /// </summary>
        public Transform ehpbar;

        [Header("界面文字")]
        /// <summary>
        /// 我方牌库数量
        /// </summary>
        public TextMeshProUGUI tdecknb;
        /// <summary>
        /// 敌方牌库数量
        /// </summary>
        public TextMeshProUGUI tedecknb;
        /// <summary>
        /// 我方手牌数量
        /// </summary>
        public TextMeshProUGUI thandnb;
        /// <summary>
        /// 敌方手牌数量
        /// </summary>
        public TextMeshProUGUI tehandnb;
        /// <summary>
        /// 我方墓地数量
        /// </summary>
        public TextMeshProUGUI tdeadnb;
        /// <summary>
        /// 敌方墓地数量
        /// </summary>
        public TextMeshProUGUI tedeadnb;
        /// <summary>
        /// 回合数
        /// </summary>
        public TextMeshProUGUI tnbturn;
        /// <summary>
        /// 我方法力值
        /// </summary>
        public TextMeshProUGUI tfaith;
        /// <summary>
        /// 敌方法力值
        /// </summary>
        public TextMeshProUGUI tefaith;
        /// <summary>
        /// 我方魔晶
        /// </summary>
        public TextMeshProUGUI tcristalnb;
        /// <summary>
        /// 敌方魔晶
        /// </summary>
        public TextMeshProUGUI tecristalnb;
        /// <summary>
        /// 我方ID
        /// </summary>
        public TextMeshProUGUI playerid;
        /// <summary>
        /// 敌方ID
        /// </summary>
        public TextMeshProUGUI enemyid;

        public GameObject Menu;

        [Header("法力值")]
        public Manabarcontroller manabar;

        [SerializeField] private Skill_Bar my_skill_bar;
        [SerializeField] private Skill_Bar enemy_skill_bar;


        [Header("结束按钮")]
        public Sprite myturn;
        public Sprite eturn;
        public Sprite battlestep;
        public Image buttontext;
        public Button endbutton;

        [Header("动画和声音")]
        public ParticleSystem winimage;
        public ParticleSystem lostimage;
        public Custom_AudioSource winAudio;
        public Custom_AudioSource lostAudio;
        public ParticleSystem switchtoenemyturn;
        public ParticleSystem switchtomyturn;
        public ParticleSystem switchtobattlestate;
        public ParticleSystem startanim;

        public Button finishbutton, nextbutton, mainbutton;

        public Text nexttext;

        [Header("其他")]
        public ScreenHelperLoader screenhelper;

        public Scenemanager sm;

        #region 我方的动画
        /// <summary>
        /// percent is the remaining hp fraction. The green bar jumps straight to the new spot, and
        /// the other bar then slides there in 120 steps of 1/120 s real time. Starting at x 0 with
        /// percent 0.5, the bar moves 0.95/120 ≈ 0.0079 per step. The target vector has zero y and
        /// z, so the bar's y and z also converge to 0.
        /// </summary>
        public IEnumerator Updatehpbar(float percent, int side)
        {
            Transform target = side == Grid.Current.Side ? hpbar : ehpbar;
            int frames = 120;
            Vector3 v = new Vector3((1 - percent) * hpBarMoveRate, 0, 0);
            Vector3 vs = target.localPosition;
            Vector3 vd = (v - vs) / frames;
            Transform green = side == Grid.Current.Side ? greenHpbar : greenEhpbar;
            green.localPosition = v;
            // The flag is released before the slide begins, so the game does not wait for the bar
            // animation to finish.
            Performance.Performing = false;
            yield return null;
            for (int i = 0; i < frames; i++)
            {
                target.localPosition += vd;
                yield return new WaitForSecondsRealtime(1.0f / 120.0f);
            }
        }

        /// <summary>
        /// These three handlers only forward the request to Grid.Current; the grid decides whether
        /// and how to act on it.
        /// </summary>
        public void EndTurn()
        {
            Grid.Current.AskEndTurn();
        }

        public void DrawCardManually()
        {
            Grid.Current.AskDrawCardManually();
        }

        public void Surrender()
        {
            Grid.Current.AskSurrender();
        }

        public void BacktoMain()
        {
            // nextscene is set before the load call so that it already holds the destination
            // during the transition.
            GlobalConstants.nextscene = "mainscene";
            sm.TosceneS("mainscene");
        }

        /// <summary>
        /// Shows the battle-step sprite and locks the end button, waits one frame, then clears the
        /// given performance's own flag rather than the static one.
        /// </summary>
        public IEnumerator PEndTurn(Performance perfo)
        {
            buttontext.sprite = battlestep;
            endbutton.interactable = false;
            yield return null;
            perfo.performing = false;
        }

        /// <summary>
        /// Uses scaled time for the 2 s wait, unlike the realtime waits in Pwin and Plost. The end
        /// button is re-enabled only on the player's own turn.
        /// </summary>
        public IEnumerator PMyTurnStart()
        {
            Darkenscreen.Instance.Darken(0.6f);
            switchtomyturn.Play();
            endbutton.interactable = true;
            buttontext.sprite = myturn;
            yield return new WaitForSeconds(2.0f);
            Darkenscreen.Instance.Lighted();
            Performance.Performing = false;
            yield break;
        }


        /// <summary>
        /// Mirror of PMyTurnStart, except that the end button stays disabled during the enemy's
        /// turn.
        /// </summary>
        public IEnumerator PEnemyTurnStart()
        {
            Darkenscreen.Instance.Darken(0.6f);
            switchtoenemyturn.Play();
            endbutton.interactable = false;
            buttontext.sprite = eturn;
            yield return new WaitForSeconds(2.0f);
            Darkenscreen.Instance.Lighted();
            Performance.Performing = false;
            yield break;
        }

        public void Init()
        {
            my_skill_bar.Side = Grid.Current.Side;
            // Sides are assumed to be 0 and 1, so the enemy side is the other one.
            enemy_skill_bar.Side = 1 - Grid.Current.Side;
            // The serialized prefabs are replaced by scene instances so that Play has objects to
            // act on; all three share one local position under this transform.
            switchtoenemyturn = Instantiate(switchtoenemyturn);
            switchtomyturn = Instantiate(switchtomyturn);
            switchtobattlestate = Instantiate(switchtobattlestate);
            switchtoenemyturn.transform.SetParent(transform);
            switchtomyturn.transform.SetParent(transform);
            switchtobattlestate.transform.SetParent(transform);
            switchtoenemyturn.transform.localPosition = new Vector3(3.06f, -0.64f);
            switchtomyturn.transform.localPosition = new Vector3(3.06f, -0.64f);
            switchtobattlestate.transform.localPosition = new Vector3(3.06f, -0.64f);
            // screenhelper is optional and is only cloned when one is assigned.
            if(screenhelper != null)
            {
                screenhelper = Instantiate(screenhelper);
            }
        }

        /// <summary>
        /// s is the scene loaded by the next button in non-TCP games. Sequence: 0.5 s pause, darken
        /// the screen, stop general audio, play the win sound and effect, then wait 4 s of real
        /// time before showing the buttons. Listeners are added on each call and none are removed.
        /// </summary>
        public IEnumerator Pwin(string s)
        {
            yield return new WaitForSecondsRealtime(0.5f);
            Darkenscreen.Instance.Darken(0.6f);
            AudioManager.Current.StopAll(CustomAudioType.General);
            winAudio.Play();
            winimage.Play();
            yield return new WaitForSecondsRealtime(4.0f);

            // In a TCP network game the only way out is the finish button back to the main scene;
            // the next and main buttons are hidden.
            if(Grid.Current.Gn is NetCommunication.GridNetworkTCP)
            {
                finishbutton.onClick.AddListener(() => BacktoMain());
                nextbutton.gameObject.SetActive(false);
                mainbutton.gameObject.SetActive(false);
            }
            else
            {
                nextbutton.onClick.AddListener(() => sm.TosceneS(s));
                nexttext.text = new Multiple_Language_String("下一关", "", "", "").Value;
            }

            // In every mode, finishing also stops and clears the win effect.
            finishbutton.onClick.AddListener(() => winimage.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear));
            finishbutton.gameObject.SetActive(true);
            // Performing is released only after the buttons have been shown for a frame.
            yield return new WaitForEndOfFrame();
            Performance.Performing = false;
            yield break;
        }

        /// <summary>
        /// Same flow as Pwin. Outside TCP games the retry button reloads the scene this object
        /// belongs to.
        /// </summary>
        public IEnumerator Plost()
        {
            yield return new WaitForSecondsRealtime(0.5f);
            Darkenscreen.Instance.Darken(0.6f);
            AudioManager.Current.StopAll(CustomAudioType.General);
            lostAudio.Play();
            lostimage.Play();
            yield return new WaitForSecondsRealtime(4.0f);

            if (Grid.Current.Gn is NetCommunication.GridNetworkTCP)
            {
                finishbutton.onClick.AddListener(() => BacktoMain());
                nextbutton.gameObject.SetActive(false);
                mainbutton.gameObject.SetActive(false);
            }
            else
            {
                nextbutton.onClick.AddListener(() => sm.TosceneS(gameObject.scene.name));
                nexttext.text = new Multiple_Language_String("再试一次", "", "", "").Value;
            }
            finishbutton.onClick.AddListener(() => lostimage.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear));
            finishbutton.gameObject.SetActive(true);

            yield return new WaitForEndOfFrame();
            Performance.Performing = false;
            yield break;
        }
        #endregion

    }
}
