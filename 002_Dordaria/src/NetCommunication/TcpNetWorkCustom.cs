using System.Collections.Concurrent;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;

namespace Dordaria.NetCommunication
{
    /// <summary>
    /// The connection of a network battle to the battle relay: text lines over TCP, one a message.
    /// Lines are read on a thread of their own and handed to the GridNetworkTCP in order, in Update.
    /// </summary>
    public class TcpNetWorkCustom : MonoBehaviour
    {
        /// <summary>
        /// The relay runs on the game's server: the host of GlobalConstants.db_url.
        /// </summary>
        public string host => new System.Uri(Core.GlobalConstants.db_url).Host;
        public int port = 8081;
        public GridNetworkTCP gn;

        private TcpClient client;
        private StreamWriter writer;
        private readonly ConcurrentQueue<string> received = new ConcurrentQueue<string>();

        public void Connect()
        {
            CustomPrint.Q.print("连接对战服务器 " + host + ":" + port, CustomPrint.Q.PrintType.Net);
            client = new TcpClient(host, port);
            writer = new StreamWriter(client.GetStream(), new UTF8Encoding(false)) { AutoFlush = true, NewLine = "\n" };
            gn.Tcp = this;
            new Thread(Receive) { IsBackground = true }.Start();
        }

        public void Send(string line)
        {
            CustomPrint.Q.print("发送 " + line, CustomPrint.Q.PrintType.Net);
            writer.WriteLine(line);
        }

        private void Receive()
        {
            try
            {
                StreamReader reader = new StreamReader(client.GetStream(), new UTF8Encoding(false));
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    received.Enqueue(line);
                }
            }
            catch (IOException) { }
            catch (System.ObjectDisposedException) { }
        }

        private void Update()
        {
            string line;
            while (received.TryDequeue(out line))
            {
                CustomPrint.Q.print("收到 " + line, CustomPrint.Q.PrintType.Net);
                gn.Receive(line);
            }
        }

        private void OnDestroy()
        {
            if (client != null)
            {
                client.Close();
            }
        }
    }
}
