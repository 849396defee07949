using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Dordaria.Core;
using Dordaria.Other;
using DG.Tweening;
using CustomPrint;
using LitJson;

namespace Dordaria.NetCommunication.Mail
{
    /// <summary>
    /// The mail box of the main menu: lists the player's mail as MailObjects, one under another.
    /// </summary>
    public class MailManager : MonoBehaviour
    {
        [SerializeField] private ScrollRect MailList;

        /// <summary>
        /// The loading key "更新邮件" must match the one cleared in ReceiveAllMail.
        /// </summary>
        public void CheckMailBox()
        {
            LoadingManager.Loading("更新邮件");
            StartCoroutine(GlobalConstants.DataBase.StartGetAllMail(null, ReceiveAllMail));
        }

        public void ReceiveAllMail(string s)
        {
            try
            {
                Q.print(s, Q.PrintType.JsonGetMember);
                AllMailCallback allmail = JsonMapper.ToObject<AllMailCallback>(s);
                if (allmail.success)
                {
                    List<Transform> transforms = new List<Transform>();
                    foreach (Transform tsf in MailList.content)
                    {
                        transforms.Add(tsf);
                    }
                    foreach (Transform tsf in transforms)
                    {
                        tsf.SetParent(null);
                        Destroy(tsf.gameObject);
                    }

                    foreach (OneMailInfo mail in allmail.mails)
                    {
                        MailObject.CreateMail(mail, MailList.content);
                    }
                }
                LayOut();
            }
            catch (System.Exception e)
            {
                Q.print("######更新邮件的时候发生了错误######", Q.PrintType.Warn);
                Q.print(e, Q.PrintType.Warn);
            }
            finally
            {
                LoadingManager.Loadfinish("更新邮件");
            }
        }

        /// <summary>
        /// Stacks the mails downward starting at 50, with a gap of 10 below each one, as
        /// QuestManager does for quests.
        /// </summary>
        public void LayOut()
        {
            float height = 50;
            foreach (RectTransform rt in MailList.content)
            {
                rt.DOAnchorPosY(-height, 0.3f);
                height += 10 + rt.GetComponent<MailObject>().Height;
            }
        }

        /// <summary>
        /// Reply holding the mail of the user plus a success flag.
        /// </summary>
        public class AllMailCallback
        {
            public List<OneMailInfo> mails;
            public bool success;
        }
    }
}
