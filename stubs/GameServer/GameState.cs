// Stand-in for the game server's database: users with their cards, decks, heroes, chapters, mail,
// quests and statistics, plus the bug reports received; all in memory, lost when the server ends.
// Field names are the JSON keys the client's answer classes read (LitJson maps them by name).
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace GameServer
{
    public class PlayerMainInfo
    {
        public string user_id, password, name, salt, chapter;
        public int gold, win_streak, rank, pk_user, dust;
        public bool isinbattle;
    }

    public class OneCard
    {
        public string pk_card;
        public int quantity;
    }

    public class Onedeck
    {
        public int pk_deck;
        public string pk_hero, deck_name, deck, tag;
    }

    public class OneMailInfo
    {
        public int pk_mail;
        public string title, content, rewards;
        public bool is_receive;
    }

    public class Quest
    {
        public int pk_quest;
        public string content;
        public int statistics_count;
        public string rewards, statistics_type, quest_type;
        public int time, pk_user, progress;
        public long create_time;
        public bool is_reward;
    }

    public class User
    {
        public PlayerMainInfo info;
        public List<OneCard> cards;
        public List<Onedeck> decks;
        public List<string> heros, chapters;
        public List<OneMailInfo> mails = new List<OneMailInfo>();
        public List<Quest> quests = new List<Quest>();
        public Dictionary<string, long> statistics = new Dictionary<string, long>();
    }

    public class GameState
    {
        public readonly Dictionary<string, User> Users = new Dictionary<string, User>();
        public readonly Dictionary<string, User> Tokens = new Dictionary<string, User>();
        public readonly List<Dictionary<string, string>> BugReports = new List<Dictionary<string, string>>();
        public static readonly string[] HeroIds = { "h000", "h001", "h002", "h003", "h004", "h005", "h006", "h007" };
        int nextUser = 1, nextMail = 1, nextQuest = 1;

        // A new player's cards, exactly as Database.UpdateVersion writes them for local play.
        const string NewPlayerCards = "{\"allcards\":[{\"pk_card\":\"p001\",\"quantity\":3},{\"pk_card\":\"p002\",\"quantity\":3},{\"pk_card\":\"p003\",\"quantity\":3},{\"pk_card\":\"p004\",\"quantity\":3},{\"pk_card\":\"p005\",\"quantity\":3},{\"pk_card\":\"p006\",\"quantity\":3},{\"pk_card\":\"p007\",\"quantity\":3},{\"pk_card\":\"p008\",\"quantity\":3},{\"pk_card\":\"p009\",\"quantity\":3},{\"pk_card\":\"p010\",\"quantity\":3},{\"pk_card\":\"p011\",\"quantity\":3},{\"pk_card\":\"p012\",\"quantity\":3},{\"pk_card\":\"p013\",\"quantity\":3},{\"pk_card\":\"p014\",\"quantity\":3},{\"pk_card\":\"p015\",\"quantity\":3},{\"pk_card\":\"p016\",\"quantity\":3},{\"pk_card\":\"p017\",\"quantity\":3},{\"pk_card\":\"p018\",\"quantity\":3},{\"pk_card\":\"p021\",\"quantity\":3},{\"pk_card\":\"p023\",\"quantity\":3},{\"pk_card\":\"p024\",\"quantity\":3},{\"pk_card\":\"p026\",\"quantity\":3},{\"pk_card\":\"p027\",\"quantity\":3},{\"pk_card\":\"p028\",\"quantity\":3},{\"pk_card\":\"p029\",\"quantity\":3},{\"pk_card\":\"p030\",\"quantity\":3},{\"pk_card\":\"p031\",\"quantity\":3},{\"pk_card\":\"p032\",\"quantity\":3},{\"pk_card\":\"p033\",\"quantity\":3},{\"pk_card\":\"p035\",\"quantity\":3},{\"pk_card\":\"p037\",\"quantity\":3},{\"pk_card\":\"p038\",\"quantity\":3},{\"pk_card\":\"p039\",\"quantity\":3},{\"pk_card\":\"p040\",\"quantity\":3},{\"pk_card\":\"p044\",\"quantity\":3},{\"pk_card\":\"p077\",\"quantity\":3},{\"pk_card\":\"p099\",\"quantity\":3},{\"pk_card\":\"p101\",\"quantity\":3},{\"pk_card\":\"p103\",\"quantity\":3},{\"pk_card\":\"s001\",\"quantity\":3},{\"pk_card\":\"s002\",\"quantity\":3},{\"pk_card\":\"s005\",\"quantity\":3},{\"pk_card\":\"s008\",\"quantity\":3},{\"pk_card\":\"s009\",\"quantity\":3},{\"pk_card\":\"s016\",\"quantity\":3},{\"pk_card\":\"s017\",\"quantity\":3},{\"pk_card\":\"s020\",\"quantity\":3},{\"pk_card\":\"s021\",\"quantity\":3},{\"pk_card\":\"s026\",\"quantity\":3},{\"pk_card\":\"s028\",\"quantity\":3},{\"pk_card\":\"s037\",\"quantity\":3},{\"pk_card\":\"s040\",\"quantity\":3},{\"pk_card\":\"s041\",\"quantity\":3}]}";

        // A new player's decks, as Database.UpdateVersion writes them (tag "Human"; the client parses
        // the tag of every deck it reads from the server as a PieceTag).
        static List<Onedeck> NewPlayerDecks() => new List<Onedeck>
        {
            new Onedeck
            {
                pk_deck=0,
                pk_hero="h001",
                deck_name="test1",
                deck="p002 p008 p004 p012 p001 p015 p032 p005 p030 p030 p015 p002 p011 p011 p001 p001 p002 p001 p002 p001 p001 p002 p001 p002 p001 p001 p002 p001 p002 p001",
                tag="Human",
            },
            new Onedeck
            {
                pk_deck=1,
                pk_hero="h001",
                deck_name="test2",
                deck="p013 p103 p016 p002 p012 p015 p001 p002 p003 p007 p011 p017 p009 p005 p006 p016 p003 p003 p002 p001 p001 p002 p001 p002 p001 p001 p002 p001 p002 p001",
                tag="Human",
            },
            new Onedeck
            {
                pk_deck=2,
                pk_hero="h001",
                deck_name="test3",
                deck="p099 p101 p037 p002 p012 p015 p001 p002 p003 p007 p011 p017 p009 p005 p006 p016 p003 p003 p002 p001 p001 p002 p001 p002 p001 p001 p002 p001 p002 p001",
                tag="Human",
            },
            new Onedeck
            {
                pk_deck=3,
                pk_hero="h001",
                deck_name="test4",
                deck="p099 p101 p037 p002 p012 p015 p001 p002 p003 p007 p011 p017 p009 p005 p006 p016 p003 p003 p002 p001 p001 p002 p001 p002 p001 p001 p002 p001 p002 p001",
                tag="Human",
            },
        };

        /// <summary>Creates the user with a new player's cards, decks, heroes and chapters (those local play has), two mails and three quests.</summary>
        public User Register(string user_id, string password, string name)
        {
            string salt = Convert.ToHexString(RandomNumberGenerator.GetBytes(8));
            var u = new User
            {
                info = new PlayerMainInfo { user_id = user_id, name = name, salt = salt, password = Hash(salt, password), chapter = "0", pk_user = nextUser++ },
                cards = JsonSerializer.Deserialize<Dictionary<string, List<OneCard>>>(NewPlayerCards, ApiServer.Json)["allcards"],
                decks = NewPlayerDecks(),
                heros = new List<string> { "h003", "h002", "h001", "h004" },
                chapters = new List<string> { "EP0_1_E", "EP0_1_N", "EP1_1_E", "EP1_2_E", "PZ1_1", "PZ1_2", "PZ1_3", "PZ1_4", "PZ1_5", "PZ1_6", "PZ1_7", "PZ1_8" },
            };
            AddMail(u, "新手礼物", "欢迎！请收下新手礼物：金币与粉尘。", "{\"gold\":100,\"dust\":300}");
            AddMail(u, "新卡", "送你一张新卡。", "{\"p019\":1}");
            AddQuest(u, "放置10个单位", "put", 10, "{\"gold\":50}");
            AddQuest(u, "施放3次法术", "cast_spell", 3, "{\"dust\":50}");
            AddQuest(u, "赢得1场对战", "win", 1, "{\"gold\":100}");
            Users.Add(user_id, u);
            return u;
        }

        public static string Hash(string salt, string password) =>
            Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(salt + password))).ToLowerInvariant();

        public void AddMail(User u, string title, string content, string rewards) =>
            u.mails.Add(new OneMailInfo { pk_mail = nextMail++, title = title, content = content, rewards = rewards });

        public void AddQuest(User u, string content, string statistics_type, int count, string rewards) =>
            u.quests.Add(new Quest
            {
                pk_quest = nextQuest++, content = content, statistics_type = statistics_type, statistics_count = count,
                rewards = rewards, quest_type = "daily", time = 24, pk_user = u.info.pk_user,
                create_time = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(),
            });

        /// <summary>Adds each reward ("gold", "dust", else a card id) of a JSON object of counts.</summary>
        public static void GiveRewards(User u, string rewards)
        {
            foreach (var r in JsonSerializer.Deserialize<Dictionary<string, int>>(rewards))
            {
                if (r.Key == "gold")
                    u.info.gold += r.Value;
                else if (r.Key == "dust")
                    u.info.dust += r.Value;
                else
                    AddCard(u, r.Key, r.Value);
            }
        }

        public static void AddCard(User u, string pk_card, int n)
        {
            var c = u.cards.Find(x => x.pk_card == pk_card);
            if (c == null)
                u.cards.Add(c = new OneCard { pk_card = pk_card });
            c.quantity += n;
            if (c.quantity <= 0)
                u.cards.Remove(c);
        }
    }
}
