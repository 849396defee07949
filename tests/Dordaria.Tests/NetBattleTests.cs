using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

namespace Dordaria.Tests
{
    // The battle over the network: client processes of the start (the engine is static, one game a process) paired by
    // the server stand-in's battle relay; the other side is a second process, or the test itself speaking the relay's
    // lines.
    [Collection("Game")]
    public class NetBattleTests
    {
        [Fact]
        public void APiecePutAndATurnEndedShowOnBothSidesAndASurrenderEndsTheGameOnBoth()
        {
            using (var one = new Client())
            using (var two = new Client())
            {
                EnterNetBattle(false, one, two);
                // Side 0, the first to connect, acts first: its crystal comes, and the other side waits.
                var (a, b) = (one, two);
                for (var end = DateTime.Now.AddSeconds(60); !a.Screen().Contains(MyCrystal); (a, b) = (b, a))
                    Assert.True(DateTime.Now < end, "no side got its turn");
                Assert.Contains("endturn [myturn]", a.Screen());
                Assert.Contains("endturn [eturn]", Until(b, "ecristalnb \"1\"", a));

                // A card of cost 1 (the shuffled hand holds one) put on a tile.
                var put = Regex.Match(a.Screen(), @"\n  Hand\n(    .*\n)*?    (Slot\d)\n      (\w+\(Clone\)) .*\n        frame .*\n.*\n.*\n          cost ""1""");
                a.Do("wait 3", $"drag Grid/Hand/{put.Groups[2]}/{put.Groups[3]} General_Tile(Clone)3_1");
                foreach (var (c, other) in new[] { (a, b), (b, a) })
                    Assert.Matches(@"General_Tile\(Clone\)3_1 \[General_Tile\]\n(        .*\n)*?        " + Regex.Escape(put.Groups[3].Value),
                        Until(c, "        " + put.Groups[3], other));

                a.Do("wait 3", "click endturn");
                Until(a, "endturn [eturn]", b);
                Assert.Contains("endturn [myturn]", Until(b, MyCrystal, a));

                b.Do("click menubutton", "click surrender");
                Until(a, "finish [finish]", b);
                Until(b, "finish [finish]", a);
                Assert.Equal("1/1", WinQuest(a, b));
                Assert.Equal("0/1", WinQuest(b, a));
            }
        }

        const string MyCrystal = "      cristalnb \"1\"";

        [Fact]
        public void TheDecksAreShuffledAndDealtTheSameOnBothSides()
        {
            using (var one = new Client())
            using (var two = new Client())
            {
                EnterNetBattle(false, one, two);
                // Side 0's turn has begun (its crystal, or the other's, shows) on both.
                Until(one, "cristalnb \"1\"", two);
                Until(two, "cristalnb \"1\"", one);
                one.Do("wait 3");
                two.Do("wait 3");
                var (s1, s2) = (one.Screen(), two.Screen());
                // Each side's cards, hand then deck, in the same order on both boards.
                Assert.Equal(Dealt(s1, ""), Dealt(s2, "E"));
                Assert.Equal(Dealt(s2, ""), Dealt(s1, "E"));
                // Both play a new player's first deck: each shuffled in an order of its own.
                Assert.NotEqual(Dealt(s1, ""), Dealt(s1, "E"));
            }
        }

        // The names of a side's cards on a screen, its hand then its deck ("" the screen's own side, "E" the other).
        static string Dealt(string screen, string side) =>
            string.Join(" ", new[] { "Hand", "Deck" }.SelectMany(storage =>
                Regex.Matches(Regex.Match(screen, $"\n  {side}{storage}\n((    .*\n)*)").Groups[1].Value, @"^ {4,6}(\w+)\(Clone\) .*\n +frame", RegexOptions.Multiline)
                    .Select(m => m.Groups[1].Value)));

        [Fact]
        public void ASecondMatchmakingClientJoinsTheFirstsMatchAndEachPlaysItsOwnDeck()
        {
            using (var one = new Client())
            using (var two = new Client())
            {
                var before = Matches().Count;
                EnterNetBattle(true, one, two);
                // The first listed no match to join and made one, which the second found and joined.
                Assert.Equal(new[] { 2 }, Matches().Skip(before).Select(m => m.GetProperty("currentSize").GetInt32()));
                // Each side plays its player's first deck (hero Alicia), not the game's built-in one (Freya).
                foreach (var (c, other) in new[] { (one, two), (two, one) })
                    Assert.Matches(@"\n  herocase\n    Alicia\(Clone\)(.*\n)*  eherocase\n    Alicia\(Clone\)", Until(c, "cristalnb \"1\"", other));
            }
        }

        // The matches that the server stand-in's matchmaking service lists.
        static System.Collections.Generic.List<JsonElement> Matches() =>
            Matchmaker("/match/list?filter=").GetProperty("matches").EnumerateArray().ToList();

        static JsonElement Matchmaker(string request)
        {
            using (var http = new HttpClient())
                return JsonDocument.Parse(http.GetStringAsync("http://127.0.0.1:8080" + request).Result).RootElement;
        }

        [Fact]
        public void AnIdleTurnEndsAtItsTimeLimit()
        {
            using (var other = new RelaySide())
            using (var a = new Client())
            {
                // The other side (side 0) does nothing: when its turn's 60 s are over, the turn passes to the client.
                other.Play(a);
                a.Do("wait 61");
                Until(a, "endturn [myturn]");
            }
        }

        [Fact]
        public void AStaleEndTurnIsIgnored()
        {
            using (var other = new RelaySide())
            using (var a = new Client())
            {
                other.Play(a);
                // The other side (side 0, first to act) ends its turn, and the same request (turn 1) comes again.
                other.Send("ENDTURN 1 1");
                other.Send("ENDTURN 1 1");
                Until(a, "endturn [myturn]");
                a.Do("wait 3", "click endturn");
                // The turn began once: the 3 first cards and one drawn (a second begin would draw a fifth).
                Assert.Contains("handnb \"4\"", Until(a, "endturn [eturn]"));
            }
        }

        [Fact]
        public void AMatchFoundByMatchmakingEndsAsASurrenderWhenTheOtherSideLeaves()
        {
            using (var other = new RelaySide())
            using (var a = new Client())
            {
                other.Play(a, matchmaking: true);
                other.Dispose();
                Until(a, "finish [finish]");
                Assert.Equal("1/1", WinQuest(a));
            }
        }

        // Shows each client's screen in turn (which lets it run) until c's shows the text; returns that screen.
        static string Until(Client c, string text, params Client[] others)
        {
            for (var end = DateTime.Now.AddSeconds(60); DateTime.Now < end;)
            {
                var s = c.Screen();
                if (s.Contains(text))
                    return s;
                foreach (var o in others)
                    o.Screen();
            }
            throw new TimeoutException("the screen never showed " + text);
        }

        // Each client a new user: register and log in (before the title's timeout), Online, then NetBattle, the first deck
        // and start, or Matchmaking.
        static void EnterNetBattle(bool matchmaking, params Client[] clients)
        {
            foreach (var c in clients)
            {
                var user = "net_" + Guid.NewGuid().ToString("N").Substring(0, 8);
                c.Do($"type NewUserId {user}", "type NewPassword pw", "type RepeatPassword pw", "click Register",
                     $"type UserId {user}", "type Password pw", "click Login");
            }
            foreach (var c in clients)
            {
                var others = Array.FindAll(clients, o => o != c);
                Until(c, "MainMenu", others);
                if (matchmaking)
                {
                    // The next client looks for a match once this one has looked.
                    c.Do("click Online", "click Matchmaking");
                    c.Screen();
                    continue;
                }
                c.Do("click Online", "click NetBattle");
                Until(c, "\"test1\"", others);
                c.Do("click deck0", "click start");
            }
        }

        // After a finished game: back to the main menu, the progress of the daily quest "win a battle".
        static string WinQuest(Client c, params Client[] others)
        {
            c.Do("click finish");
            Until(c, "OnlineMenu", others);
            c.Do("click Back", "click Quest");
            var m = Regex.Match(Until(c, "title \"赢得1场对战\"", others), "title \"赢得1场对战\"\\n *progress \"(.*)\"");
            return m.Groups[1].Value;
        }

        // A process of the start, fed commands through its standard input as a user types them.
        sealed class Client : IDisposable
        {
            readonly Process process;
            readonly StringBuilder output = new StringBuilder();
            int marks;

            public Client()
            {
                process = Process.Start(new ProcessStartInfo("dotnet", "Start.dll")
                {
                    WorkingDirectory = AppContext.BaseDirectory, UseShellExecute = false,
                    RedirectStandardInput = true, RedirectStandardOutput = true, StandardOutputEncoding = Encoding.UTF8,
                });
                process.OutputDataReceived += (_, e) => { lock (output) output.Append(e.Data).Append('\n'); };
                process.BeginOutputReadLine();
            }

            public void Do(params string[] commands)
            {
                foreach (var command in commands)
                    process.StandardInput.WriteLine(command);
            }

            // What the screen shows; the unknown command that follows marks where the answer ends.
            public string Screen()
            {
                var mark = "sync" + ++marks;
                int from;
                lock (output)
                    from = output.Length;
                Do("screen", mark);
                for (var end = DateTime.Now.AddSeconds(30); DateTime.Now < end; Thread.Sleep(10))
                    lock (output)
                    {
                        var s = output.ToString(from, output.Length - from);
                        var i = s.IndexOf("unknown command: " + mark);
                        if (i >= 0)
                            return s.Substring(0, i);
                    }
                throw new TimeoutException("the start did not answer");
            }

            public void Dispose()
            {
                if (!process.HasExited)
                    process.Kill(true);
                process.Dispose();
            }
        }

        // The other side played by the test: the relay's lines (stubs/GameServer/BattleRelay.cs) on a connection of its
        // own, made before the client's, so it is side 0.
        sealed class RelaySide : IDisposable
        {
            readonly TcpClient tcp = new TcpClient("127.0.0.1", 8081);
            readonly StreamWriter writer;
            readonly ConcurrentQueue<string> lines = new ConcurrentQueue<string>();

            public RelaySide()
            {
                writer = new StreamWriter(tcp.GetStream(), new UTF8Encoding(false)) { AutoFlush = true, NewLine = "\n" };
                var reader = new StreamReader(tcp.GetStream(), Encoding.UTF8);
                new Thread(() =>
                {
                    try
                    {
                        for (string l; (l = reader.ReadLine()) != null;)
                            lines.Enqueue(l);
                    }
                    catch (IOException) { }
                    catch (ObjectDisposedException) { }
                }) { IsBackground = true }.Start();
            }

            // Pairs with the client entering the network battle (by matchmaking: in a match this side made), sends a deck,
            // and waits until the client's game is on.
            public void Play(Client c, bool matchmaking = false)
            {
                if (matchmaking)
                    Matchmaker("/match/create?name=lol&size=4&advertise=True");
                EnterNetBattle(matchmaking, c);
                string line = null;
                for (var end = DateTime.Now.AddSeconds(60); line == null && DateTime.Now < end;)
                    if (!lines.TryDequeue(out line))
                        c.Screen();
                Assert.Equal("START 0 General", line);
                Send("DECK 7 Alicia p001 p001 p001 p001 p001 p001 p002 p002 p002 p002");
                Until(c, "endturn [eturn]");
            }

            public void Send(string line) => writer.WriteLine(line);

            public void Dispose() => tcp.Close();
        }
    }
}
