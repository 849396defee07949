// Stand-in for the game's battle relay server, which the network battle client
// (TcpNetWorkCustom / GridNetworkTCP) connects to. Plain TCP on 127.0.0.1:8081, UTF-8 text lines
// ending in '\n'. The relay gives no meaning to a request; the clients decide what lines mean.
//
//   server -> client   "START <side> <map>"        once two clients are connected: clients are paired
//                                                  in arrival order, the first gets side 0, the second
//                                                  side 1; the map is "General".
//   client -> server   "<text>"                    any line, after START (a line sent earlier waits).
//   server -> both     "REQ <seq> <side> <text>"   each line of either side, to both clients (the
//                                                  sender too), numbered 0, 1, 2... in one order per
//                                                  match, so both clients see the same sequence.
//   server -> other    "LEFT <side>"               when a side disconnects; the match then ends and
//                                                  the server closes both connections.
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace GameServer
{
    public class BattleRelay
    {
        public const int Port = 8081;
        public const string Map = "General";

        readonly TcpListener listener = new TcpListener(IPAddress.Loopback, Port);
        TcpClient waiting;

        public void Start()
        {
            listener.Start();
            _ = Accept();
        }

        public void Stop() => listener.Stop();

        async Task Accept()
        {
            while (true)
            {
                TcpClient c;
                try
                {
                    c = await listener.AcceptTcpClientAsync();
                }
                catch
                {
                    return;
                }
                // A waiting client that has hung up (readable with no data) is dropped.
                if (waiting == null || (waiting.Client.Poll(0, SelectMode.SelectRead) && waiting.Available == 0))
                {
                    waiting?.Close();
                    waiting = c;
                    continue;
                }
                new Match(waiting, c).Start();
                waiting = null;
            }
        }

        class Match
        {
            static readonly Encoding Utf8 = new UTF8Encoding(false);
            readonly TcpClient[] clients;
            readonly StreamWriter[] writers = new StreamWriter[2];
            int seq;
            bool over;

            public Match(TcpClient side0, TcpClient side1)
            {
                clients = new[] { side0, side1 };
            }

            public void Start()
            {
                for (int side = 0; side < 2; side++)
                {
                    writers[side] = new StreamWriter(clients[side].GetStream(), Utf8) { AutoFlush = true, NewLine = "\n" };
                    Send(side, "START " + side + " " + Map);
                }
                for (int side = 0; side < 2; side++)
                    _ = Read(side);
            }

            void Send(int side, string line)
            {
                try
                {
                    writers[side].WriteLine(line);
                }
                catch (IOException) { }
                catch (System.ObjectDisposedException) { }
            }

            async Task Read(int side)
            {
                var reader = new StreamReader(clients[side].GetStream(), Utf8);
                try
                {
                    string line;
                    while ((line = await reader.ReadLineAsync()) != null)
                    {
                        lock (this)
                        {
                            if (over)
                                return;
                            string msg = "REQ " + seq++ + " " + side + " " + line;
                            Send(0, msg);
                            Send(1, msg);
                        }
                    }
                }
                catch (IOException) { }
                catch (System.ObjectDisposedException) { }
                lock (this)
                {
                    if (over)
                        return;
                    over = true;
                    Send(1 - side, "LEFT " + side);
                    clients[0].Close();
                    clients[1].Close();
                }
            }
        }
    }
}
