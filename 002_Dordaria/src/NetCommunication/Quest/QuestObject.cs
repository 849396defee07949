/*
 * Builds one quest entry in a UI list from a Quest record. A static factory instantiates a shared
 * prefab under a given parent, fills the title, the "progress/statistics_count" text and the
 * received marker, then lays out reward items. Rewards come from a JSON object mapping item names
 * to counts, placed 100 units apart horizontally. The entry tweens between folded and expanded
 * sizes and asks its parent QuestManager to re-lay out. Claiming a reward runs a database
 * coroutine and then re-checks quests through the same parent.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using CustomPrint;
using Dordaria.Core;
using Dordaria.Other;
using Dordaria.Item;
using DG.Tweening;
namespace Dordaria.NetCommunication.Quest
{
    public class QuestObject : MonoBehaviour
    {
        Quest questInfo;
        [SerializeField]
        Text title;
        [SerializeField]
        Text progress;
        [SerializeField]
        Text TimeLast;
        [SerializeField]
        GameObject alreadyReceived;
        [SerializeField]
        RectTransform Items;
        [SerializeField]
        RectTransform self;
        /// <summary>
        /// Shared by all entries: loaded from the "quest" bundle on the first CreateQuestObject
        /// call and reused afterwards.
        /// </summary>
        static QuestObject questprefab;

        //是否展开
        bool expended=false;
        public const  float MailNormalHeight = 100;
        public const float MailNormalWidth = 800;
        /// <summary>
        /// Expanded height, 350 until the Height setter changes it.
        /// </summary>
        float height = 350;
        public static QuestObject CreateQuestObject(Quest info, Transform trs)
        {
            try
            {
                if (questprefab == null)
                {
                    questprefab = AssetBundleLoader.Current.LoadAsset<QuestObject>("quest", "QuestPrefab", true);
                }
                var q = GameObject.Instantiate(questprefab, trs);
                q.title.text = info.content;
                q.progress.text = info.progress + "/" + info.statistics_count;
                q.TimeLast.text = "剩余时间";
                if (info.is_reward)
                {
                    q.alreadyReceived.SetActive(true);
                }
                // Rewards are filled last, so any exception here makes the factory log it and
                // return null to its caller.
                q.ChargeItem(info.rewards);
                return q;
            }
            catch (System.Exception e)
            {
                Q.print("######创建任务对象时发生了错误######", Q.ERR);
                Q.print(e, Q.ERR);
                return null;
            }
        }

        /// <summary>
        /// 装填奖励中的物品
        /// </summary>
        public void ChargeItem(string s)
        {

            // Expects an object such as {"a":3,"b":1}; a parse failure is not caught in this
            // method and reaches the caller.
            var items = LitJson.JsonMapper.ToObject<Dictionary<string, int>>(s);
            int i = 0;
            foreach (KeyValuePair<string, int> p in items)
            {
                try
                {
                    var x = GameItem.GenerateItem(p.Key, p.Value, Items);
                    // i++ runs only after GenerateItem succeeds, so a skipped item leaves no gap:
                    // items land at x = 0, 100, 200 in order of success.
                    x.GetComponent<RectTransform>().anchoredPosition = new Vector2(i++ * 100, 0);
                }
                catch (System.Exception e)
                {
                    Q.print("######加载物品对象时发生了错误######,但是这是正常操作，请无视", Q.ERR);
                    Q.print("物品名:" + p.Key, Q.ERR);
                    Q.print(e, Q.ERR);
                }
            }
        }


        /// <summary>
        /// 领取单个奖励
        /// </summary>
        public void ReceiveReward()
        {
            LoadingManager.Loading("获取任务奖励");
            StartCoroutine(GlobalConstants.DataBase.StartCompleteQuest((s) =>
            {
                try
                {
                    Q.print(s, Q.WARN);
                    GetComponentInParent<QuestManager>().CheckQuest();
                }
                catch (System.Exception e)
                {
                    Q.print("######收取单个奖励时发生了错误######", Q.ERR);
                    Q.print(e, Q.ERR);
                }
                finally
                {
                    // In finally so the loading label opened before the coroutine is closed even
                    // when the callback throws.
                    LoadingManager.Loadfinish("获取任务奖励");
                }

            }));
        }

        /// <summary>
        /// The size LayOut spaces by: the expanded height, which a set changes, while expanded, and
        /// MailNormalHeight while folded.
        /// </summary>
        public float Height { get => expended ? height : MailNormalHeight; set => height = value; }


    public void ExpendAndFold()
        {
            try
            {
                if (expended)
                {
                    // Folding shrinks to MailNormalHeight but keeps height, so a later expand
                    // returns to the expanded size.
                    self.DOSizeDelta(new Vector2(MailNormalWidth, MailNormalHeight), 0.3f);
                    // Set before LayOut so the layout reads the new Height while the 0.3-second
                    // tween is still running.
                    expended = false;
                    GetComponentInParent<QuestManager>().LayOut();
                }
                else
                {
                    self.DOSizeDelta(new Vector2(MailNormalWidth, height), 0.3f);
                    expended = true;
                    GetComponentInParent<QuestManager>().LayOut();
                }
            }
            catch (System.Exception e)
            {

                Q.print("######缩放邮件对象时发生了错误######", Q.ERR);
                Q.print(e, Q.ERR);
            }
        }
    }
}
