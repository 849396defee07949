/*
 * Keeps one persistent holder that loads tutorial prefabs by key from the tutorial asset bundle
 * and instantiates them under itself. Current returns the registered holder, else finds one in the
 * scene, else instantiates the Resources prefab; Awake registers the first instance and keeps it
 * across scene loads. Before a loaded tutorial's Init runs, its TextMeshPro texts get keyword
 * links and bold markup from AddLink, and its text event handlers get this holder's camera and
 * canvas.
 */
using Dordaria.Other;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;

namespace Dordaria.Tutorial
{
    public class TutorialHolder : MonoBehaviour
    {

        static TutorialHolder current = null;
        public static TutorialHolder Current
        {
            get
            {
                if (current == null)
                {
                    current = FindObjectOfType<TutorialHolder>();
                    if (current == null)
                    {
                        current = Instantiate(Resources.Load<TutorialHolder>("TutorialHolder"));
                    }
                }
                return current;
            }
            private set { current = value; }
        }


        public Camera cam;
        public Canvas canv;

        /// <summary>
        /// Words that AddLink turns into links; Tutorial.Handle_Text_Click opens the tutorial keyed
        /// by the clicked word plus _keyword.
        /// </summary>
        static List<string> keywords = new List<string>() {
            "卡堆",
            "卡组",
            "牌库",
            "手牌",
            "墓地",
            "战场",
            "水晶",
            "随从",
            "法术",
            "玩家能力",
            "玩家",
            "来源",
            "攻击力",
            "生命值",
            "生命最大值",
            "攻击范围",
            "行动顺序",
            "消耗",
            "阵营",
            "标签",
            "游戏时机",
            "回合开始",
            "回合结束",
            "战前",
            "战后",
            "战斗阶段中",
            "时机术语",
            "战吼",
            "亡语",
            "激怒",
            "共鸣",
            "奇迹",
            "咏唱",
            "嘲讽",
            "隐蔽",
            "潜行",
            "震慑",
            "冲锋",
            "快速",
            "迟缓",
            "眩晕",
            "召唤",
            "生成",
            "弃置",
            "主菜单",
            "单人模式",
            "剧情模式",
            "谜题模式",
        };
        /// <summary>
        /// Bolded after linking, so each bold tag pair ends up nested inside the link and underline
        /// tags around the same word.
        /// </summary>
        static List<string> bold_keywords = new List<string>(){
            "战吼",
            "亡语",
            "激怒",
            "共鸣",
            "奇迹",
            "咏唱",
            "召唤",
            "生成",
            "嘲讽",
            "隐蔽",
            "潜行",
            "震慑",
            "冲锋",
            "快速",
            "迟缓",
        };

        /// <summary>
        /// ignore names a word left unlinked and unbolded, which keeps a keyword's own tutorial
        /// from linking to itself; the load is asynchronous, so the tutorial appears when the
        /// callback runs.
        /// </summary>
        public void Show(string key, string ignore = "")
        {
            CustomPrint.Q.print("显示教程 " + key, CustomPrint.Q.PrintType.VERTICAL);

            AssetBundleLoader.Current.LoadAssetAsync<Tutorial>("tutorial",
                key, true,
                (t) =>
                {
                    if (t != null)
                    {
                        t = Instantiate(t, this.transform, false);
                        t.gameObject.SetActive(true);
                        // Drawn above earlier tutorials under this holder.
                        t.transform.SetAsLastSibling();
                        foreach (var txMesh in t.GetComponentsInChildren<TextMeshProUGUI>())
                        {
                            txMesh.text = AddLink(txMesh.text, ignore);
                        }
                        foreach (var handler in t.GetComponentsInChildren<Text_Mesh_Pro_Event_Handler>())
                        {
                            handler.Camera = this.cam;
                            handler.Canvas = this.canv;
                        }
                        t.Init();
                    }
                    else
                    {
                        print("可是并没有这个教程");
                    }
                });

        }

        /// <summary>
        /// With ignore null every keyword is processed; addlink and addbold switch each pass off
        /// independently.
        /// </summary>
        public static string AddLink(string s, string ignore = null, bool addlink = true, bool addbold = true)
        {
            var sb = new StringBuilder(s);
            if (addlink)
            {
                var pattern = new List<string>();
                foreach (var word in keywords)
                {
                    if (word != ignore)
                    {
                        // Every occurrence is replaced in one pass, longer keywords first; the link id is empty, so the
                        // click handler receives the word text itself.
                        pattern.Add(Regex.Escape(word));
                    }
                }
                // Regex alternation takes the first alternative matching at a position, so 玩家能力
                // must come before 玩家 to become one link instead of a link on 玩家 followed by plain
                // text.
                pattern.Sort((a, b) => b.Length.CompareTo(a.Length));
                sb = new StringBuilder(Regex.Replace(sb.ToString(), string.Join("|", pattern), m => "<link=\"\"><u>" + m.Value + "</u></link>"));

            }
            if (addbold)
            {
                foreach (var word in bold_keywords)
                {
                    if (word != ignore)
                    {
                        // A plain string replace, so every occurrence is wrapped, including ones
                        // inside the link markup inserted above.
                        sb = sb.Replace(word, "<b>" + word + "</b>");
                    }
                }
            }
            return sb.ToString();
        }

        private void Awake()
        {
            // Only the first instance is registered and kept across scene loads; later ones remain
            // ordinary scene objects.
            if (current == null)
            {
                current = this;
                DontDestroyOnLoad(this);
            }
        }
    }
}
