/*
 * Fills the gold and rank labels, locks every LockableButton under lockable, and then requests
 * story unlock data. The callback parses the JSON into an UnlockAnswer, stores its chapters as
 * PlayerUnlock.unlocked and lets each button try to unlock. A loading indicator covers the whole
 * request.
 */
using System;
using Dordaria.Core;
using Dordaria.Struct;
using Dordaria.NetCommunication;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Dordaria.Other
{
    public class MainSceneButtonManager : MonoBehaviour
    {
        public TextMeshProUGUI gold;
        public TextMeshProUGUI rank; 
        public GameObject lockable;

        /// <summary>
        /// Unlike LockableButton's version, this one tints only active children, because
        /// GetComponentsInChildren is called without the include-inactive flag.
        /// </summary>
        private void SetInteractable(Button b, bool t)
        {
            b.interactable = t;
            foreach(Graphic g in b.transform.GetComponentsInChildren<Graphic>())
                if (!t)
                    g.color = new Color(0.4f, 0.4f, 0.4f);
                else
                    g.color = new Color(1, 1, 1);
            try
            {
                b.GetComponent<TransformScaler>().enabled = t;
            }
            catch (Exception e) { }
        }

        public void LoadButtonState()
        {
            gold.text = GlobalConstants.PlayerInfo.gold.ToString();
            rank.text = GlobalConstants.PlayerInfo.rank.ToString();
            // Locks all buttons first, since TryUnlock can only unlock; a failed request therefore
            // leaves them locked.
            foreach (LockableButton b in lockable.transform.GetComponentsInChildren<LockableButton>(true))
                b.Lock();
            LoadingManager.Loading("更新关卡信息");
            StartCoroutine(GlobalConstants.DataBase.StartGetStoryUnlockInfo((s)=> {
                try
                {
                    UnlockAnswer answer = LitJson.JsonMapper.ToObject<UnlockAnswer>(s);
                    PlayerPrefs.SetInt("New_Player", 0);
                    // An empty chapter list sends the player to scene "level0_1", but the
                    // assignments and unlock attempts below still run.
                    if (answer.chapters.Count == 0)
                        FindObjectOfType<Scenemanager>().TosceneS("level0_1");
                    GlobalConstants.PlayerUnlock.unlocked = answer.chapters;
                    foreach (LockableButton b in lockable.transform.GetComponentsInChildren<LockableButton>(true))
                        b.TryUnlock();
                }
                catch (Exception e)
                {
                    CustomPrint.Q.print("######更新关卡信息的时候发生了错误######", CustomPrint.Q.PrintType.Error);
                    CustomPrint.Q.print(e, CustomPrint.Q.PrintType.Error);
                }
                finally
                {
                    // Runs on success or failure, with the same key passed to Loading, so the
                    // indicator always closes.
                    LoadingManager.Loadfinish("更新关卡信息");
                }
            }));
        }
    }
}
