/*
 * Shows a range of rankings in a scroll view. Get_Ranking reads the lower and upper rank from two
 * input fields, clamps them and starts the database coroutine with Get_Ranking_CallBack as its
 * reply handler. When the reply parses with code 1, the handler replaces every row under the
 * scroll content with RankLine instances built from the returned items. LayOut then stacks the
 * rows with a tween and resizes the content to fit them.
 */
using Dordaria.Core;
using DG.Tweening;
using LitJson;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static Dordaria.NetCommunication.Rank.RankListManager;

namespace Dordaria.NetCommunication.Rank{
    public class RankLine : MonoBehaviour
    {
        /// <summary>
        /// Shared by all rows: it is loaded from the standard bundle on the first CreateRankLine
        /// call and reused afterwards.
        /// </summary>
        private static RankLine prefab;
        public Text user_name;
        public string User_name { get=>user_name.text; set=>user_name.text=value; }

        public Text ranking;
        public string Ranking { get => ranking.text; set => ranking.text = value; }
        public Text rank;
        public string Rank { get => rank.text; set => rank.text = value; }

        public static RankLine CreateRankLine(RankingList item,Transform trs)
        {
            if(prefab==null)
            prefab = AssetBundleLoader.Current.LoadAsset<RankLine>("standard", "RankLine");
            RankLine r = Instantiate(prefab, trs);
            r.User_name = item.name;
            r.Rank = item.rank.ToString();
            r.Ranking = item.ranking.ToString();
            return r;
        }
    }
    public class RankListManager : MonoBehaviour
    {
        [SerializeField]
        ScrollRect scroll;
        [SerializeField]
        InputField min;
        [SerializeField]
        InputField max;
        public class RankingListAnswer
        {
            public int code;
            public string message;
            public List<RankingList> data;
        }
        public class RankingList
        {
            public string name;
            public int rank;
            public int ranking;
            public int pk_user;
        }
        /// <summary>
        /// 从页面获取上下限并按照规则格式化
        /// </summary>
        public void Get_Ranking()
        {
            // A field that fails to parse leaves its bound at 0.
            int.TryParse(min.text,out int _min);
            int.TryParse(max.text, out int _max );
            // These corrections rewrite both the max field and the _max that the query below uses.
            if(_min>_max)
            {
                // Raises max to min when the two are reversed; for example min 20 and max 5 become
                // the query 20-20.
                max.text = (_max = _min).ToString();
            }
            // Caps the window at 51 ranks inclusive; for example min 10 and max 100 become 10-60.
            if (_max>_min+50)
            {
                max.text = (_max = _min + 50).ToString();
            }
            CustomPrint.Q.print("查询的排名"+_min+"-"+_max, CustomPrint.Q.PrintType.blue);
            StartCoroutine(GlobalConstants.DataBase.StartGetRankingList(_min,_max,Get_Ranking_CallBack));
        }

        /// <summary>
        /// 显示
        /// </summary>
        /// <param name="jsonString"></param>
        public void Get_Ranking_CallBack(string jsonString)
        {
            CustomPrint.Q.print(jsonString, CustomPrint.Q.PrintType.yellow);
            RankingListAnswer r = JsonMapper.ToObject<RankingListAnswer>(jsonString);
            if (r.code==1)
            {
                // The children are copied into a list first, because reparenting them while
                // enumerating the content would change the sequence being walked. SetParent(null)
                // detaches each row at once, so the LayOut call below sees only the new rows even
                // though Destroy completes later.
                List<Transform> destroy = new List<Transform>();
                foreach (Transform item in scroll.content)
                {
                    destroy.Add(item);
                }
                foreach (var item in destroy)
                {
                    item.SetParent(null);
                    Destroy(item.gameObject);
                }
                foreach (var item in r.data)
                {
                   RankLine.CreateRankLine(item, scroll.content);
                }
            }
            // This runs even when code is not 1, so in that case the old rows are laid out again.
            LayOut();
        }

        public void LayOut()
        {
            // Rows sit 87 units apart in child order: three rows tween to y 0, -87 and -174 over
            // 0.3 seconds, and the content height becomes 261. Every child must be a RectTransform
            // for this cast to succeed.
            float h = 0;
            foreach (RectTransform item in scroll.content)
            {
                item.DOAnchorPosY(-h,0.3f);
                h += 87;
            }
            RectTransform rc = scroll.content.GetComponent<RectTransform>();
            rc.sizeDelta = new Vector2(rc.sizeDelta.x,h);
        }
    }
}
