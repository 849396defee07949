/*
 * Asks the database coroutine for every quest. On reply it parses the JSON, rebuilds the quest
 * list entries and tweens them into a vertical stack. The loading indicator is opened under one
 * key in CheckQuest and closed under the same key in the finally block, so it also closes when
 * parsing throws.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Dordaria.Core;
using Dordaria.Other;
using Dordaria.Other.Multiple_Language_Support;
using DG.Tweening;
using CustomPrint;
using LitJson;

namespace Dordaria.NetCommunication.Quest
{
    public class QuestManager : MonoBehaviour
    {
        public static List<Quest> Quest = new List<Quest>();

        [SerializeField] private ScrollRect QuestList;
        [SerializeField] private TextMeshProUGUI buttontext;

        private Multiple_Language_String questtext = new Multiple_Language_String("任务", "Quest", "Quest", "クエスト");

        public void CheckQuest()
        {
            // The key passed here must match the one given to Loadfinish, or the indicator stays
            // open.
            LoadingManager.Loading("更新任务");
            StartCoroutine(GlobalConstants.DataBase.StartGetAllQuest(ReceiveAllQuest));
        }

        public void ReceiveAllQuest(string s)
        {
            try
            {
                //all quest
                Q.print(s, Q.PrintType.JsonGetMember);
                AllQuestCallback allquest = JsonMapper.ToObject<AllQuestCallback>(s);
                if (allquest.success)
                {
                    Q.print(allquest.__str__, Q.PrintType.JsonItemNode);
                    // Children are copied out first, because detaching them while enumerating the
                    // transform would change the enumeration.
                    List<Transform> transforms = new List<Transform>();
                    foreach (Transform tsf in QuestList.content)
                    {
                        transforms.Add(tsf);
                    }
                    foreach (Transform tsf in transforms)
                    {
                        // Destroy only takes effect later in the frame; detaching first keeps the
                        // old entries out of the LayOut pass below.
                        tsf.SetParent(null);
                        Destroy(tsf.gameObject);
                    }

                    for (int i = 0; i < allquest.quests.Count; i++)
                    {
                        QuestObject.CreateQuestObject(allquest.quests[i], QuestList.content);
                    }
                }
                // Runs even when success is false, in which case it only re-lays the existing
                // entries.
                LayOut();
            }
            catch (System.Exception e)
            {
                // In local mode a parse failure is logged as a plain warning instead of a full
                // error dump.
                if (GlobalConstants.LocalMode)
                {
                    Q.print("局域网模式，跳过解析任务", Q.PrintType.Warn);
                }
                else
                {
                    Q.print("######更新任务的时候发生了错误######", Q.PrintType.Warn);
                    Q.print(e, Q.PrintType.Warn);
                }
            } finally
            {
                LoadingManager.Loadfinish("更新任务");
            }

        }

        /// <summary>
        /// Stacks entries top-down starting at y -50, with 10 units between them. Entry heights of
        /// 100 and 80 give targets of -50, -160 and -250. Each child must be a RectTransform
        /// carrying a QuestObject.
        /// </summary>
        public void LayOut()
        {
            float height = 50;
            foreach (RectTransform rt in QuestList.content)
            {
                rt.DOAnchorPosY(-height, 0.3f);
                height += 10 + rt.GetComponent<QuestObject>().Height;
            }
        }
    }

}
