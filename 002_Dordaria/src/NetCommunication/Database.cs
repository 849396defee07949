/*
 * Coroutines that load and save player data (decks, cards, heroes, chapters, mail, quests,
 * rankings, statistics and bug reports) and pass their results to callbacks. When
 * GlobalConstants.LocalMode is set, data comes from files under Application.persistentDataPath or
 * from fixed replies. Otherwise a WWW request with the access token goes to
 * GlobalConstants.db_url. The raw response text, or parsed structs for decks, cards and heroes,
 * goes to the callback. VersionCheck and UpdateVersion keep the local files in step with
 * GlobalConstants.Version: when the stored version differs or cannot be read, the files are reset
 * to a built-in card list and four decks. Each method returns an IEnumerator, so it only runs when
 * started with StartCoroutine.
 */
using System.Collections;
using System.Collections.Generic;

using System.Text;
using System.IO;
using UnityEngine;
using Dordaria._GridEvent;
using Dordaria.Core;
using Dordaria.Struct;
using System;
using Dordaria.Krypton;
using LitJson;

namespace Dordaria.NetCommunication
{
    public class Database : MonoBehaviour
    {
        /// <summary>
        /// Any failure to read the Version file, such as the file not existing yet, goes to the
        /// catch. A mismatch is thrown into the same catch, so both cases end in UpdateVersion.
        /// </summary>
        private void VersionCheck()
        {
            try
            {
				string tmpVersion = File.ReadAllText(Application.persistentDataPath + "/Version");
                if (tmpVersion != GlobalConstants.Version)
                {
                    throw new Exception();
                }
			}
            catch
            {
				UpdateVersion();
			}
		}

		/// <summary>
		/// Rewrites all three local files. Any decks the player saved through StartEditOneDeck in
		/// LocalMode are replaced by the built-in set.
		/// </summary>
		private void UpdateVersion()
        {
			File.WriteAllText(Application.persistentDataPath + "/Version", GlobalConstants.Version, Encoding.UTF8);
			// Each listed card id gets quantity 3, in the AllCardAnswer shape that StartGetAllCard
			// parses.
			File.WriteAllText(Application.persistentDataPath + "/PlayerCards", "{\"allcards\":[{\"pk_card\":\"p001\",\"quantity\":3},{\"pk_card\":\"p002\",\"quantity\":3},{\"pk_card\":\"p003\",\"quantity\":3},{\"pk_card\":\"p004\",\"quantity\":3},{\"pk_card\":\"p005\",\"quantity\":3},{\"pk_card\":\"p006\",\"quantity\":3},{\"pk_card\":\"p007\",\"quantity\":3},{\"pk_card\":\"p008\",\"quantity\":3},{\"pk_card\":\"p009\",\"quantity\":3},{\"pk_card\":\"p010\",\"quantity\":3},{\"pk_card\":\"p011\",\"quantity\":3},{\"pk_card\":\"p012\",\"quantity\":3},{\"pk_card\":\"p013\",\"quantity\":3},{\"pk_card\":\"p014\",\"quantity\":3},{\"pk_card\":\"p015\",\"quantity\":3},{\"pk_card\":\"p016\",\"quantity\":3},{\"pk_card\":\"p017\",\"quantity\":3},{\"pk_card\":\"p018\",\"quantity\":3},{\"pk_card\":\"p021\",\"quantity\":3},{\"pk_card\":\"p023\",\"quantity\":3},{\"pk_card\":\"p024\",\"quantity\":3},{\"pk_card\":\"p026\",\"quantity\":3},{\"pk_card\":\"p027\",\"quantity\":3},{\"pk_card\":\"p028\",\"quantity\":3},{\"pk_card\":\"p029\",\"quantity\":3},{\"pk_card\":\"p030\",\"quantity\":3},{\"pk_card\":\"p031\",\"quantity\":3},{\"pk_card\":\"p032\",\"quantity\":3},{\"pk_card\":\"p033\",\"quantity\":3},{\"pk_card\":\"p035\",\"quantity\":3},{\"pk_card\":\"p037\",\"quantity\":3},{\"pk_card\":\"p038\",\"quantity\":3},{\"pk_card\":\"p039\",\"quantity\":3},{\"pk_card\":\"p040\",\"quantity\":3},{\"pk_card\":\"p044\",\"quantity\":3},{\"pk_card\":\"p077\",\"quantity\":3},{\"pk_card\":\"p099\",\"quantity\":3},{\"pk_card\":\"p101\",\"quantity\":3},{\"pk_card\":\"p103\",\"quantity\":3},{\"pk_card\":\"s001\",\"quantity\":3},{\"pk_card\":\"s002\",\"quantity\":3},{\"pk_card\":\"s005\",\"quantity\":3},{\"pk_card\":\"s008\",\"quantity\":3},{\"pk_card\":\"s009\",\"quantity\":3},{\"pk_card\":\"s016\",\"quantity\":3},{\"pk_card\":\"s017\",\"quantity\":3},{\"pk_card\":\"s020\",\"quantity\":3},{\"pk_card\":\"s021\",\"quantity\":3},{\"pk_card\":\"s026\",\"quantity\":3},{\"pk_card\":\"s028\",\"quantity\":3},{\"pk_card\":\"s037\",\"quantity\":3},{\"pk_card\":\"s040\",\"quantity\":3},{\"pk_card\":\"s041\",\"quantity\":3}]}", Encoding.UTF8);
			// The four decks get pk_deck 0 to 3, so the next new deck in StartEditOneDeck takes
			// the count-based pk_deck 4.
			AllDeckAnswer newPlayerDeck = new AllDeckAnswer()
			{
				alldecks = new List<Onedeck>
				{
					new Onedeck
					{
						// Deck strings are space-separated card ids. StartGetAllDeck splits them
						// on ' ' into CardKey, which gives 30 entries for each deck here.
						pk_deck=0,
						pk_hero="h001",
						deck_name="test1",
						tag="Human",
						deck="p002 p008 p004 p012 p001 p015 p032 p005 p030 p030 p015 p002 p011 p011 p001 p001 p002 p001 p002 p001 p001 p002 p001 p002 p001 p001 p002 p001 p002 p001",
					},
					new Onedeck
					{
						pk_deck=1,
						pk_hero="h001",
						deck_name="test2",
						tag="Human",
						deck="p013 p103 p016 p002 p012 p015 p001 p002 p003 p007 p011 p017 p009 p005 p006 p016 p003 p003 p002 p001 p001 p002 p001 p002 p001 p001 p002 p001 p002 p001"
					},
					new Onedeck
					{
						pk_deck=2,
						pk_hero="h001",
						deck_name="test3",
						tag="Human",
						deck="p099 p101 p037 p002 p012 p015 p001 p002 p003 p007 p011 p017 p009 p005 p006 p016 p003 p003 p002 p001 p001 p002 p001 p002 p001 p001 p002 p001 p002 p001"
					},
					new Onedeck
					{
						pk_deck=3,
						pk_hero="h001",
						deck_name="test4",
						tag="Human",
						deck="p099 p101 p037 p002 p012 p015 p001 p002 p003 p007 p011 p017 p009 p005 p006 p016 p003 p003 p002 p001 p001 p002 p001 p002 p001 p001 p002 p001 p002 p001"
					}

				}
			};
			

			// JsonMapper writes the fields by name, which produces the {"alldecks":[...]} shape
			// that StartGetAllDeck and StartEditOneDeck read back.
			File.WriteAllText(Application.persistentDataPath + "/PlayerDecks", JsonMapper.ToJson(newPlayerDeck), Encoding.UTF8);
			
			CustomPrint.Q.print("UpdateVersion",CustomPrint.Q.PrintType.Critical);
		}

        /// <summary>
        /// Used only for strings sent to the log, while the requests themselves keep the full URL.
        /// Every occurrence of the token becomes ***. A null url or an empty token returns url
        /// unchanged.
        /// </summary>
        private static string MaskToken(string url)
        {
            string token = GlobalConstants.access_token;
            if (url == null || string.IsNullOrEmpty(token))
                return url;
            return url.Replace(token, "***");
        }

        /// <summary>
        /// The callback gets (list, null) on success, or (null, "GetCardFailed") when the server
        /// reply is empty. On success the list is stored in GlobalConstants.PlayerDecks before the
        /// callback runs.
        /// </summary>
        public IEnumerator StartGetAllDeck(Action<List<GameDeckInfo>, string> callback)
        {

            List<GameDeckInfo> ldeckinfo = new List<GameDeckInfo>();

            {
                AllDeckAnswer answer;
                // LocalMode reads the PlayerDecks file that UpdateVersion and StartEditOneDeck write.
                if (GlobalConstants.LocalMode)
                {
                    // VersionCheck runs first, so a missing or outdated PlayerDecks file is
                    // rewritten before it is read.
                    VersionCheck();
                    answer = JsonMapper.ToObject<AllDeckAnswer>(File.ReadAllText(Application.persistentDataPath + "/PlayerDecks"));
                }
                else
                {
                    CustomPrint.Q.print("开始读取卡组信息",CustomPrint.Q.PrintType.Net);
                    WWW www = new WWW(GlobalConstants.db_url + "/card/getAllDecks?access_token="+GlobalConstants.access_token);
                    yield return www;
                    // An empty body ends the coroutine here, so GlobalConstants.PlayerDecks keeps
                    // its previous value.
                    if(www.text.Length == 0)
                    {
                        callback.Invoke(null, "GetCardFailed");
                        yield break;
                    }
                    answer= JsonMapper.ToObject<AllDeckAnswer>(www.text);
                    print(www.text);
                }
                foreach (Onedeck od in answer.alldecks)
                {
                    // For example, deck "p001 p002" becomes CardKey ["p001","p002"]. pk_hero is
                    // turned from an id into a hero name, and tag must name a PieceTag member or
                    // Enum.Parse throws.
                    GameDeckInfo gi = new GameDeckInfo()
					{
						pk_deck = od.pk_deck,
						deck_name = od.deck_name,
						CardKey = new List<string>(od.deck.Split(' ')),
						pk_hero = GlobalConstants.HeroIdToHeroName[od.pk_hero],
						tag = (PieceTag)Enum.Parse(typeof(PieceTag), od.tag)
					};
                    ldeckinfo.Add(gi);
                }
            }

            GlobalConstants.PlayerDecks = ldeckinfo;
            callback.Invoke(ldeckinfo,null);
            yield return null;
        }

        /// <summary>
        /// Unlike StartGetAllDeck, an empty server reply gives the callback an empty list rather
        /// than null.
        /// </summary>
        public IEnumerator StartGetAllCard(Action<List<OneCard>> callback)
        {
            {
                AllCardAnswer answer;
                if (GlobalConstants.LocalMode)
                {
                    // The read inside the try only decides whether UpdateVersion runs. The file is
                    // read and parsed again below, so the callback sees the rewritten file when
                    // the first attempt fails.
                    try
                    {
                        VersionCheck();
                        answer = JsonMapper.ToObject<AllCardAnswer>(File.ReadAllText(Application.persistentDataPath + "/PlayerCards"));
                    }
                    catch 
                    {

                        UpdateVersion();
                   }
                    answer = JsonMapper.ToObject<AllCardAnswer>(File.ReadAllText(Application.persistentDataPath + "/PlayerCards"));
                }
                else
                {
                    CustomPrint.Q.print("开始读取所有卡牌",CustomPrint.Q.PrintType.Net);
                	WWW www = new WWW(GlobalConstants.db_url + "/card/getAllCards?access_token="+GlobalConstants.access_token);
                	yield return www;
                	CustomPrint.Q.print("读取卡牌完毕" + www.text,CustomPrint.Q.PrintType.Net);
                	if (www.text.Length == 0)
                	{
                		callback.Invoke(new List<OneCard>());
                		yield break;
                	}
                	answer = JsonMapper.ToObject<AllCardAnswer>(www.text);
				}
				callback.Invoke(answer.allcards);
            }
            yield return null;
        }

        /// <summary>
        /// In LocalMode a fixed list of four hero names is returned. Online, each hero id in the
        /// reply is replaced in place by its name through HeroIdToHeroName.
        /// </summary>
        public IEnumerator StartGetAllHero(Action<List<string>> callback)
        {

            {
                List<string> answer;
                if (GlobalConstants.LocalMode)
                {
                    answer = new List<string>() { "Lotiel", "Freya", "Alicia","Willamette" };
                }
                else
                {
                    CustomPrint.Q.print("开始读取所有英雄",CustomPrint.Q.PrintType.Net);
                    WWW www = new WWW(GlobalConstants.db_url + "/user/heros?access_token=" + GlobalConstants.access_token);
                    yield return www;
                    CustomPrint.Q.print("读取英雄完毕" + www.text,CustomPrint.Q.PrintType.Net);
                    if (www.text.Length == 0)
                    {
                        callback.Invoke(new List<string>());
                        yield break;
                    }
                    AllHeroAnswer answer2 = JsonMapper.ToObject<AllHeroAnswer>(www.text);
                    for (int i = 0; i < answer2.heros.Count; i++)
                    {
                        answer2.heros[i] = GlobalConstants.HeroIdToHeroName[answer2.heros[i]];
                    }
                    answer = answer2.heros;
                }

				callback.Invoke(answer);

            }

            yield return null;
        }

        /// <summary>
        /// Calls back at once without reading anything.
        /// </summary>
        public IEnumerator StartGetSetting(Action callback)
        {
            callback.Invoke();
            yield return null;
        }

        /// <summary>
        /// In LocalMode this replaces the stored deck whose pk_deck matches, and a pk_deck of -1, a
        /// new deck, is added with the deck count as its pk_deck. For any other pk_deck that no deck
        /// matches, the file is rewritten unchanged and success is still reported.
        /// </summary>
        public IEnumerator StartEditOneDeck(int pk_deck,string pk_hero,string deck_name,string deck,string tag,Action<string> callback)
        {
            if (GlobalConstants.LocalMode)
            {
                string lines = File.ReadAllText(Application.persistentDataPath + "/PlayerDecks");
                AllDeckAnswer answer = JsonMapper.ToObject<AllDeckAnswer>(lines);
                for (int i = 0; i < answer.alldecks.Count; i++)
                {
                    if (answer.alldecks[i].pk_deck == pk_deck)
                    {
                        // The hero name is turned back into an id with HeroNameToHeroId, so the
                        // file stores ids, which StartGetAllDeck maps back to names when loading.
                        answer.alldecks[i] = new Onedeck()
                        {
                            pk_deck = pk_deck,
                            pk_hero = GlobalConstants.HeroNameToHeroId[pk_hero],
                            deck = deck,
                            deck_name = deck_name,
                            tag = tag,
                        };
                    }
                }
                // With the four default decks, a new deck gets pk_deck 4.
                if (pk_deck == -1)
                    answer.alldecks.Add(new Onedeck() { pk_deck = answer.alldecks.Count, pk_hero = GlobalConstants.HeroNameToHeroId[pk_hero], deck = deck, deck_name = deck_name, tag = tag });
                File.WriteAllText(Application.persistentDataPath + "/PlayerDecks", JsonMapper.ToJson(answer), Encoding.UTF8);
                callback.Invoke("{\"success\":true}");
                yield return null;
            }
            else
            {
                CustomPrint.Q.print("上传卡组",CustomPrint.Q.PrintType.Cache);
				WWWForm form = new WWWForm();
                string url;
                // A pk_deck of -1 selects the uploadDeck endpoint and sends no pk_deck field. Any
                // other value goes to editDeck with pk_deck included.
                if(pk_deck != -1)
                {
                    url = GlobalConstants.db_url + "/card/editDeck";
                    form.AddField("pk_deck", pk_deck);
                }
                else url = GlobalConstants.db_url + "/card/uploadDeck";
                CustomPrint.Q.print(url,CustomPrint.Q.PrintType.Net);
                // For this request the token travels in the POST form rather than in the query
                // string.
                form.AddField("access_token", GlobalConstants.access_token);
                form.AddField("pk_hero", GlobalConstants.HeroNameToHeroId[pk_hero]);
                form.AddField("deck_name",deck_name);
                form.AddField("deck", deck);
                form.AddField("tag",tag);
                WWW www = new WWW(url,form);
                yield return www;
                CustomPrint.Q.print(www.text,CustomPrint.Q.PrintType.Net);
                // The raw reply text is passed on with no check for an empty body.
                callback.Invoke(www.text);
            }
        }

        /// <summary>
        /// In LocalMode this only reports success, and the PlayerCards file is left unchanged.
        /// StartDestroyCard behaves the same way.
        /// </summary>
        public IEnumerator StartCreateCard(string pk_card, Action<string> callback)
        {
            if (GlobalConstants.LocalMode)
            {
                callback.Invoke("{\"success\":true}");
                yield return null;
            }
            else
            {
                // The logged URL goes through MaskToken, while the request on the next line sends
                // the real token.
                CustomPrint.Q.print(MaskToken(GlobalConstants.db_url + "/card/createCard?access_token=" + GlobalConstants.access_token + "&pk_card=" + pk_card),CustomPrint.Q.PrintType.Net);
                WWW www = new WWW(GlobalConstants.db_url + "/card/createCard?access_token=" + GlobalConstants.access_token + "&pk_card=" + pk_card);
                yield return www;
                callback.Invoke(www.text);
            }
        }

        public IEnumerator StartDestroyCard(string pk_card, Action<string> callback)
        {
            if (GlobalConstants.LocalMode)
            {
                callback.Invoke("{\"success\":true}");
                yield return null;
            }
            else
            {
                CustomPrint.Q.print(MaskToken(GlobalConstants.db_url + "/card/destroyCard?access_token=" + GlobalConstants.access_token + "&pk_card=" + pk_card),CustomPrint.Q.PrintType.Net);
                WWW www = new WWW(GlobalConstants.db_url + "/card/destroyCard?access_token=" + GlobalConstants.access_token + "&pk_card=" + pk_card);
                yield return www;
                callback.Invoke(www.text);
            }
        }

        public IEnumerator StartGetStoryUnlockInfo(Action<string> callback)
        {
            if (GlobalConstants.LocalMode)
            {
                // A fixed chapter list in the same JSON shape as the server reply, with success
                // set to true.
                callback.Invoke("{\"chapters\":[\"EP0_1_E\",\"EP0_1_N\",\"EP1_1_E\",\"EP1_2_E\",\"PZ1_1\",\"PZ1_2\",\"PZ1_3\",\"PZ1_4\",\"PZ1_5\",\"PZ1_6\",\"PZ1_7\",\"PZ1_8\"],\"success\":true}");
            }
            else
            {
                CustomPrint.Q.print("读取解锁信息",CustomPrint.Q.PrintType.Net);
                WWW www = new WWW(GlobalConstants.db_url + "/chapter/getChapters?access_token=" + GlobalConstants.access_token);
                yield return www;
                CustomPrint.Q.print("读取解锁信息完毕" + www.text,CustomPrint.Q.PrintType.Net);
                callback.Invoke(www.text);
            }
        }

        public IEnumerator Unlock(string chapter, Action<string> callback)
        {
            if (GlobalConstants.LocalMode)
            {
                // LocalMode returns a fixed plain-text message instead of JSON. Several methods
                // below do the same.
                callback.Invoke("局域网模式，跳过发送解锁信息");
            }
            else
            {
                CustomPrint.Q.print("完成章节尝试获取奖励" + MaskToken(GlobalConstants.db_url + "/chapter/getRewards?access_token=" + GlobalConstants.access_token + "&chapter=" + chapter),CustomPrint.Q.PrintType.Critical);
                WWW www = new WWW(GlobalConstants.db_url + "/chapter/getRewards?access_token=" + GlobalConstants.access_token + "&chapter=" + chapter);
                yield return www;
                callback.Invoke(www.text);
            }
        }

        public IEnumerator UpdateStatistic( Action<string> callback)
        {
            // The statistics are logged in both modes, before the LocalMode check.
            CustomPrint.Q.print("统计信息= " + Grid_Statistic.__str__,CustomPrint.Q.PrintType.Critical);
            if (GlobalConstants.LocalMode)
            {
                callback.Invoke("局域网模式，跳过上传统计信息");
            }
            else
            {
                string url = GlobalConstants.db_url + "/statistics/update?access_token=" + GlobalConstants.access_token;
                // Each entry in Grid_Statistic.Stats becomes a query pair, so key k with value 12
                // adds "&k=12".
                foreach (var kv in Grid_Statistic.Stats)
                    url += "&" + kv.Key + "=" + kv.Value;
                CustomPrint.Q.print(MaskToken(url),CustomPrint.Q.PrintType.Critical);
                WWW www = new WWW(url);
                yield return (www);
                callback.Invoke(www.text);
            }
        }

        public IEnumerator StartGetAllMail(bool? is_receive, Action<string> callback)
        {
            CustomPrint.Q.print("获取邮件",CustomPrint.Q.PrintType.Net);
            if (GlobalConstants.LocalMode)
                callback.Invoke("{ \"mails\":[],\"success\":true}");
            else
            {
                // A null is_receive leaves the parameter out. false appends "&is_receive=False",
                // because bool.ToString gives capitalized text.
                string url = GlobalConstants.db_url + "/mail/get?access_token=" + GlobalConstants.access_token
                    + ((is_receive == null) ? string.Empty : "&is_receive=" + is_receive);
                WWW www = new WWW(url);
                yield return www;
                callback.Invoke(www.text);
            }
        }

        public IEnumerator StartReceiveReward(List<int> pk_mails, Action<string> callback)
        {
            CustomPrint.Q.print("获取奖励",CustomPrint.Q.PrintType.Cache);
            if (GlobalConstants.LocalMode)
                callback.Invoke("局域网模式，跳过获取邮件");
            else
            {
                string url = GlobalConstants.db_url + "/mail/receive?access_token=" + GlobalConstants.access_token;
                // Each id is sent as a repeated parameter, so [3, 7] adds
                // "&pk_mails=3&pk_mails=7". StartDeleteMail builds its URL the same way.
                foreach (int i in pk_mails)
                    url += "&pk_mails=" + i;
                CustomPrint.Q.print(MaskToken(url),CustomPrint.Q.PrintType.Net);
                WWW www = new WWW(url);
                yield return www;
                callback.Invoke(www.text);
            }
        }

        public IEnumerator StartDeleteMail(List<int> pk_mails, Action<string> callback)
        {
            CustomPrint.Q.print("删除邮件",CustomPrint.Q.PrintType.Cache);
            if (GlobalConstants.LocalMode)
                callback.Invoke("局域网模式，跳过删除邮件");
            else
            {
                string url = GlobalConstants.db_url + "/mail/delete?access_token=" + GlobalConstants.access_token;
                foreach (int i in pk_mails)
                    url += "&pk_mails=" + i;
                CustomPrint.Q.print(MaskToken(url),CustomPrint.Q.PrintType.Net);
                WWW www = new WWW(url);
                yield return www;
                callback.Invoke(www.text);
            }
        }

        public IEnumerator StartGetAllQuest(Action<string> callback)
        {
            CustomPrint.Q.print("获取任务",CustomPrint.Q.PrintType.Net);
            if (GlobalConstants.LocalMode)
                callback.Invoke("局域网模式，跳过获取任务");
            else
            {
                string url = GlobalConstants.db_url + "/quest/get?access_token=" + GlobalConstants.access_token;
                CustomPrint.Q.print(MaskToken(url),CustomPrint.Q.PrintType.Net);
                WWW www = new WWW(url);
                yield return www;
                callback.Invoke(www.text);
            }
        }
        public IEnumerator StartCompleteQuest(Action<string> callback)
        {
            CustomPrint.Q.print("完成任务",CustomPrint.Q.PrintType.Cache);
            if (GlobalConstants.LocalMode)
                callback.Invoke("局域网模式，跳过获取任务");
            else
            {
                // No quest id is sent; the request carries only the token.
                string url = GlobalConstants.db_url + "/quest/complete?access_token=" + GlobalConstants.access_token;
                CustomPrint.Q.print(MaskToken(url),CustomPrint.Q.PrintType.Net);
                WWW www = new WWW(url);
                yield return www;
                callback.Invoke(www.text);
            }
        }
        public IEnumerator StartGetRankingList(int start_index, int end_index, Action<string> callback)
        {
            CustomPrint.Q.print("获取排位名次",CustomPrint.Q.PrintType.Cache);
            if (GlobalConstants.LocalMode)
                callback.Invoke("局域网模式，跳过获取排位名次");
            else
            {
                // start_index and end_index are sent as minRanking and maxRanking.
                string url = GlobalConstants.db_url + "/user/rankingList.json?access_token=" + GlobalConstants.access_token + "&minRanking=" + start_index + "&maxRanking=" + end_index;
                CustomPrint.Q.print(MaskToken(url),CustomPrint.Q.PrintType.Net);
                WWW www = new WWW(url);
                yield return www;
                callback.Invoke(www.text);
            }
        }

        public IEnumerator BugReport(string bugDescription, Action<string> callback)
        {
            if (GlobalConstants.LocalMode)
            { }
            else
            {
                // The report is posted as a form built from Grid_Statistic, with the description
                // added under "content".
                var Form = Grid_Statistic.ToWWWForm();
                Form.AddField("content", bugDescription);
                WWW www = new WWW(GlobalConstants.db_url + "/admin/bugRecord", Form);
                yield return www;
                callback.Invoke(www.text);
            }
        }

        public IEnumerator StartKryptonCard(ItemProperty item, Action<string> callback)
        {
            if (GlobalConstants.LocalMode)
            {

            }
            else
            {
                // The item's r, g and b are cast to int and sent with X as query parameters.
                string url = GlobalConstants.db_url + "/card/europeOrAfrica?access_token=" + GlobalConstants.access_token + "&r=" + (int)item.r + "&g=" + (int)item.g + "&b=" + (int)item.b + "&x=" + item.X;
                CustomPrint.Q.print("抽卡  " + MaskToken(url),CustomPrint.Q.PrintType.Critical);
                WWW www = new WWW(url);
                yield return www;
                callback.Invoke(www.text);
            }
        }

        /// <summary>
        /// Field names must match the JSON keys, because JsonMapper maps by member name. Renaming
        /// one breaks parsing both the server replies and the local files.
        /// </summary>
        private struct AllCardAnswer
        {
            public List<OneCard> allcards;
        }


        private struct AllDeckAnswer
        {
            public List<Onedeck> alldecks;
        }

        public struct AllHeroAnswer
        {
            public bool success;
            public string error;
            public List<string> heros;
        }

        public struct OneCard
        {
            public string pk_card;
            public int quantity;
        }

        /// <summary>
        /// pk_hero holds a hero id and deck a space-separated id string. StartGetAllDeck converts
        /// both when building GameDeckInfo.
        /// </summary>
        public struct Onedeck
        {
            public int pk_deck;
            public string pk_hero;
            public string deck_name;
            public string deck;
			public string tag;
        }

    }

}
