/*
 * Plain data holders for quest records. Quest carries one quest's fields plus a derived creation
 * time, and AllQuestCallback groups a list of them with a success flag. Each exposes a __str__
 * property that builds a multi-line readable dump, and the list version joins every quest's dump
 * with an extra newline.
 */
using Dordaria.Core;
using DG.Tweening;
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Dordaria.NetCommunication.Quest
{
    public class Quest
    {
        public int pk_quest;
        public string content;
        public int statistics_count;
        public string rewards;
        public string statistics_type;
        public string quest_type;
        public int time;
        public int pk_user;
        public int progress;
        public long create_time;
        public bool is_reward;
        /// <summary>
        /// Reads create_time as milliseconds after 1970-01-01 and adds 8 hours; for example 0
        /// becomes 1970-01-01 08:00 and 3600000 becomes 09:00.
        /// </summary>
        public DateTime Create_time { get => new DateTime(1970, 1, 1) + TimeSpan.FromMilliseconds(create_time) + TimeSpan.FromHours(8); }
        public string __str__
        {
            get
            {
                string r = "Quest:\n";
                r += "id：" + pk_quest + "\n";
                r += "内容：" + content + "\n";
                r += "进度：" + progress + "/"+statistics_count+"\n";
                r += "奖励：" + rewards + "\n";
                r += "类型：" + statistics_type + "\n";
                r += "任务类型：" + quest_type + "\n";
                r += "持续时长："+time+"\n";
                r += "创建时间：" + Create_time + "\n";
                r += "用户id：" + pk_user + "\n";
                r += "已领取：" + is_reward + "\n";
                return r;
            }
        }
    }
        public class AllQuestCallback
        {
            public List<Quest> quests;
            public bool success;
            public string __str__
            {
                get
                {
                    string r = string.Empty;
                    // quests must be set before this is read, because enumerating a null list
                    // throws; an empty list yields an empty string.
                    foreach (var q in quests)
                    {
                        r += q.__str__+"\n";
                    }
                    return r;
                }
            }
        }
}
