// Stand-in for the game's HTTP API server (the client's GlobalConstants.db_url and LoginManager):
// the paths Database.cs, LoginManager.cs, the mail, quest and ranking classes call, their
// parameters read from the query string or an x-www-form-urlencoded body, and answers in the JSON
// shapes of the client's answer classes, worked out from the GameState in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Primitives;

namespace GameServer
{
    public class ApiServer
    {
        /// <summary>Dust a created card costs, and dust a destroyed card gives back.</summary>
        public const int CreateCost = 100, DestroyGain = 20;

        public static readonly JsonSerializerOptions Json = new JsonSerializerOptions
        {
            IncludeFields = true,
            DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
            Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
        };

        static readonly HashSet<string> Paths = new HashSet<string>
        {
            "/user/login.json", "/user/register.json", "/user/heros", "/user/rankingList.json", "/card/getAllDecks",
            "/card/getAllCards", "/card/editDeck", "/card/uploadDeck", "/card/createCard", "/card/destroyCard",
            "/chapter/getChapters", "/chapter/getRewards", "/statistics/update", "/admin/bugRecord", "/mail/get",
            "/mail/receive", "/mail/delete", "/quest/get", "/quest/complete", "/admin/bugRecords",
        };

        readonly GameState state;

        public ApiServer(GameState state)
        {
            this.state = state;
        }

        public async Task Handle(HttpContext ctx)
        {
            var req = ctx.Request;
            if (!Paths.Contains(req.Path.Value))
            {
                ctx.Response.StatusCode = 404;
                return;
            }
            var form = req.HasFormContentType ? await req.ReadFormAsync() : null;
            var fields = form == null ? req.Query.ToList() : req.Query.Concat(form).ToList();
            Func<string, StringValues> all = k => fields.Where(kv => kv.Key == k).Select(kv => kv.Value).FirstOrDefault();
            Func<string, string> p = k => all(k).FirstOrDefault();
            object answer;
            lock (state)
                answer = Answer(req.Path.Value, p, all, fields);
            ctx.Response.ContentType = "application/json; charset=utf-8";
            await ctx.Response.WriteAsync(JsonSerializer.Serialize(answer, Json));
        }

        static object Fail(string error) => new { success = false, error };

        object Answer(string path, Func<string, string> p, Func<string, StringValues> all, List<KeyValuePair<string, StringValues>> fields)
        {
            switch (path)
            {
                case "/user/login.json":
                {
                    if (!state.Users.TryGetValue(p("user_id") ?? string.Empty, out var u))
                        return new { error = "no_user" };
                    if (GameState.Hash(u.info.salt, p("password") ?? string.Empty) != u.info.password)
                        return new { error = "error_password" };
                    string token = Guid.NewGuid().ToString("N");
                    state.Tokens[token] = u;
                    return new { user = u.info, access_token = token };
                }
                case "/user/register.json":
                {
                    string id = p("user_id");
                    if (string.IsNullOrEmpty(id) || string.IsNullOrEmpty(p("password")))
                        return Fail("empty_user_id_or_password");
                    if (state.Users.ContainsKey(id))
                        return Fail("same_user_id");
                    state.Register(id, p("password"), p("name") ?? id);
                    return new { success = true };
                }
                case "/admin/bugRecord":
                {
                    var report = new Dictionary<string, string>();
                    foreach (var kv in fields)
                        report[kv.Key] = kv.Value;
                    state.BugReports.Add(report);
                    Console.WriteLine("bug report " + state.BugReports.Count + ": " + (p("content") ?? string.Empty).Split('\n')[0]);
                    return new { success = true };
                }
                case "/admin/bugRecords": // not the client's: lets a look (the tests) see the reports received
                    return new { success = true, reports = state.BugReports };
            }

            if (!state.Tokens.TryGetValue(p("access_token") ?? string.Empty, out var user))
                return path == "/user/rankingList.json" ? new { code = 0, message = "invalid_token" } : Fail("invalid_token");
            switch (path)
            {
                case "/user/heros":
                    return new { success = true, heros = user.heros };
                case "/user/rankingList.json":
                {
                    int.TryParse(p("minRanking"), out int min);
                    int.TryParse(p("maxRanking"), out int max);
                    var data = state.Users.Values.OrderByDescending(u => u.info.rank).ThenBy(u => u.info.pk_user)
                        .Select((u, i) => new { u.info.name, u.info.rank, ranking = i + 1, u.info.pk_user })
                        .Where(r => r.ranking >= min && r.ranking <= max).ToList();
                    return new { code = 1, message = "ok", data };
                }
                case "/card/getAllDecks":
                    return new { alldecks = user.decks };
                case "/card/getAllCards":
                    return new { allcards = user.cards };
                case "/card/editDeck":
                case "/card/uploadDeck":
                {
                    if (!GameState.HeroIds.Contains(p("pk_hero")))
                        return Fail("no_hero");
                    Onedeck deck;
                    if (path == "/card/editDeck")
                    {
                        int.TryParse(p("pk_deck"), out int pk);
                        deck = user.decks.Find(d => d.pk_deck == pk);
                        if (deck == null)
                            return Fail("no_deck");
                    }
                    else
                    {
                        deck = new Onedeck { pk_deck = user.decks.Count == 0 ? 0 : user.decks.Max(d => d.pk_deck) + 1 };
                        user.decks.Add(deck);
                    }
                    deck.pk_hero = p("pk_hero");
                    deck.deck_name = p("deck_name");
                    deck.deck = p("deck");
                    deck.tag = p("tag");
                    return new { success = true };
                }
                case "/card/createCard":
                {
                    string pk = p("pk_card") ?? string.Empty;
                    if (!Regex.IsMatch(pk, "^[ps][0-9]{3}$"))
                        return new { success = false, user.info.dust, error = "no_such_card" };
                    if (user.info.dust < CreateCost)
                        return new { success = false, user.info.dust, error = "not_enough_dust" };
                    user.info.dust -= CreateCost;
                    GameState.AddCard(user, pk, 1);
                    return new { success = true, user.info.dust };
                }
                case "/card/destroyCard":
                {
                    string pk = p("pk_card");
                    if (!user.cards.Exists(c => c.pk_card == pk))
                        return new { success = false, user.info.dust, error = "no_card" };
                    GameState.AddCard(user, pk, -1);
                    user.info.dust += DestroyGain;
                    return new { success = true, user.info.dust };
                }
                case "/chapter/getChapters":
                    return new { chapters = user.chapters, success = true };
                case "/chapter/getRewards":
                {
                    string chapter = p("chapter");
                    if (string.IsNullOrEmpty(chapter) || user.chapters.Contains(chapter))
                        return new { success = false, error = "already_unlocked", chapters = user.chapters };
                    user.chapters.Add(chapter);
                    user.info.chapter = chapter;
                    return new { success = true, chapters = user.chapters };
                }
                case "/statistics/update":
                {
                    foreach (var kv in fields)
                    {
                        if (kv.Key == "access_token" || !int.TryParse(kv.Value, out int n))
                            continue;
                        user.statistics[kv.Key] = user.statistics.GetValueOrDefault(kv.Key) + n;
                        foreach (var q in user.quests.Where(q => !q.is_reward && q.statistics_type == kv.Key))
                            q.progress = Math.Min(q.statistics_count, q.progress + n);
                        if (kv.Key == "win")
                        {
                            user.info.win_streak += n;
                            user.info.rank += n;
                        }
                        else if (kv.Key == "lost")
                            user.info.win_streak = 0;
                    }
                    return new { success = true, user.statistics };
                }
                case "/mail/get":
                {
                    bool? filter = bool.TryParse(p("is_receive"), out bool b) ? b : (bool?)null;
                    return new { mails = user.mails.Where(m => filter == null || m.is_receive == filter).ToList(), success = true };
                }
                case "/mail/receive":
                case "/mail/delete":
                {
                    var ids = all("pk_mails").Select(s => int.TryParse(s, out int i) ? i : -1).ToList();
                    var mails = user.mails.Where(m => ids.Contains(m.pk_mail)).ToList();
                    if (mails.Count == 0)
                        return Fail("no_mail");
                    if (path == "/mail/receive" && mails.TrueForAll(m => m.is_receive))
                        return Fail("already_received");
                    foreach (var m in mails)
                    {
                        if (path == "/mail/delete")
                            user.mails.Remove(m);
                        else if (!m.is_receive)
                        {
                            GameState.GiveRewards(user, m.rewards);
                            m.is_receive = true;
                        }
                    }
                    return new { success = true, user.info.gold, user.info.dust };
                }
                case "/quest/get":
                    return new { quests = user.quests, success = true };
                case "/quest/complete":
                {
                    var done = user.quests.Where(q => !q.is_reward && q.progress >= q.statistics_count).ToList();
                    if (done.Count == 0)
                        return Fail("no_quest_completed");
                    foreach (var q in done)
                    {
                        GameState.GiveRewards(user, q.rewards);
                        q.is_reward = true;
                    }
                    return new { success = true, user.info.gold, user.info.dust };
                }
            }
            throw new InvalidOperationException(path);
        }
    }
}
