/*
 * Each instance is a Unity UI row for one mail, built by CreateMail from a OneMailInfo: it shows
 * the title and content, lays out reward items parsed from JSON, and switches between a folded and
 * an expanded height. The expended flag and height field hold the row's current size for the
 * parent MailManager, which ExpendAndFold asks to re-layout. Receive and delete requests go
 * through the database coroutines, and each callback asks the parent MailManager to refresh the
 * mailbox.
 */
using System;
using System.Collections.Generic;
using Dordaria.Core;
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using CustomPrint;
using Dordaria.Item;
using TMPro;

namespace Dordaria.NetCommunication.Mail
{
    public class MailObject : MonoBehaviour
    {
        public const float MailNormalHeight = 100;
        public const float MailNormalWidth = 800;
        /// <summary>
        /// Loaded on the first CreateMail call and then shared by every mail row.
        /// </summary>
        private static MailObject mailprefab;


        private OneMailInfo mailInfo;
        private bool expended = false;
        private float height = 100;
        [SerializeField] private RectTransform self;
        [SerializeField] private Text Title;
        [SerializeField] private Text Content;
        [SerializeField] private GameObject received;
        [SerializeField] private Button recived_button;
        [SerializeField] private Button delete_button;
        [SerializeField] private RectTransform Items;

        public RectTransform Self => self;

        /// <summary>
        /// Any exception is logged and null is returned, so callers must handle a null result.
        /// </summary>
        public static MailObject CreateMail(OneMailInfo info, Transform trs)
        {
            try
            {
                if (mailprefab == null)
                {
                    mailprefab = AssetBundleLoader.Current.LoadAsset<MailObject>("mail", "MailPrefab", true);
                }

                MailObject mail = Instantiate(mailprefab, trs);
                mail.mailInfo = info;
                mail.Title.text = info.title;
                mail.Content.text = info.content;
                if (info.is_receive)
                {
                    mail.recived_button.interactable = false;
                    // A mail already received gets a disabled button with its label replaced.
                    mail.recived_button.GetComponentInChildren<TextMeshProUGUI>().text = "已领取";
                }

                // Tweens the row to its folded size of 800 by 100 over 0.3 seconds.
                mail.self.DOSizeDelta(new Vector2(MailNormalWidth, MailNormalHeight), 0.3f);

                mail.ChargeItem();

                return mail;
            }
            catch (Exception e)
            {
                Q.print("######创建邮件对象时发生了错误######", Q.PrintType.Error);
                Q.print(e, Q.PrintType.Error);
                return null;
            }
        }


        public void ChargeItem()
        {
            // The rewards string maps item names to counts; a parse failure is not caught here and
            // reaches the catch in CreateMail.
            var rewards = JsonMapper.ToObject<Dictionary<string, int>>(mailInfo.rewards);

            // Items sit 100 units apart, so the third item is placed at x = 200.
            int i = 0;
            foreach (var reward in rewards)
            {
                try
                {
                    // The index advances only after an item is generated, so a failed item is
                    // logged and skipped without leaving a gap.
                    GameItem gm = GameItem.GenerateItem(reward.Key, reward.Value, Items);

                    gm.GetComponent<RectTransform>().anchoredPosition = new Vector2(i++ * 100, 0);
                }
                catch (Exception e)
                {
                    Q.print("######加载物品对象时发生了错误######,但是这是正常操作，请无视", Q.PrintType.Error);
                    Q.print("物品名:" + reward.Key, Q.PrintType.Error);
                    Q.print(e, Q.PrintType.Error);
                }
            }
        }

        public bool Expended => expended;

        public float Height
        {
            get => height;
            set => height = value;
        }

        public OneMailInfo MailInfo => mailInfo;

        /// <summary>
        /// Expanding sums title, content and item heights plus 50, then adds 100; for 40, 200 and
        /// 100 that puts the buttons at y = -390 and makes the row 490 tall. LayOut runs while the
        /// tween is still playing, so the layout has to read the height field rather than the
        /// current rect size.
        /// </summary>
        public void ExpendAndFold()
        {
            try
            {
                if (expended)
                {
                    // Folding restores the normal height of 100.
                    height = MailNormalHeight;
                    self.DOSizeDelta(new Vector2(MailNormalWidth, height), 0.3f);
                    expended = !expended;
                    GetComponentInParent<MailManager>().LayOut();
                }
                else
                {
                    height = Title.rectTransform.sizeDelta.y + Content.rectTransform.sizeDelta.y + Items.sizeDelta.y + 50;
                    recived_button.GetComponent<RectTransform>().anchoredPosition = new Vector2(-200, -height);
                    delete_button.GetComponent<RectTransform>().anchoredPosition = new Vector2(200, -height);
                    height += MailNormalHeight;
                    self.DOSizeDelta(new Vector2(MailNormalWidth, height), 0.3f);
                    expended = !expended;
                    GetComponentInParent<MailManager>().LayOut();
                }
            }
            catch (Exception e)
            {
                Q.print("######缩放邮件对象时发生了错误######", Q.PrintType.Error);
                Q.print(e, Q.PrintType.Error);
            }
        }


        public void ReceiveReward()
        {
            var db = GlobalConstants.DataBase;
            // The request carries a one-element list holding this mail's key.
            List<int> list = new List<int> {mailInfo.pk_mail};
            StartCoroutine(db.StartReceiveReward(list, s =>
            {
                try
                {
                    Q.print(s, Q.PrintType.Log);
                    // The server reply is only logged; the parent manager then reloads the
                    // mailbox.
                    GetComponentInParent<MailManager>().CheckMailBox();
                }
                catch (Exception e)
                {
                    Q.print("######收取单个奖励时发生了错误######", Q.PrintType.Error);
                    Q.print(e, Q.PrintType.Error);
                }
            }));
        }

        public void Delete()
        {
            var db = GlobalConstants.DataBase;
            // Deletion sends the same one-element key list and refreshes the mailbox the same way.
            List<int> list = new List<int> {mailInfo.pk_mail};
            StartCoroutine(db.StartDeleteMail(list, s =>
            {
                try
                {
                    Q.print(s, Q.PrintType.Log);
                    GetComponentInParent<MailManager>().CheckMailBox();
                }
                catch (Exception e)
                {
                    Q.print("######删除单个邮件时发生了错误######", Q.PrintType.Error);
                    Q.print(e, Q.PrintType.Error);
                }
            }));
        }
    }
}
