using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Dordaria.Tests
{
    // Starts the server stand-in (stubs/GameServer) on 127.0.0.1 for the tests, unless one already listens there.
    public sealed class GameServerFixture : IDisposable
    {
        Process server;

        public GameServerFixture()
        {
            // When a server already listens, no process is started and server stays null, so
            // Dispose leaves that server running.
            if (Listening(8080))
                return;
            var root = AppContext.BaseDirectory;
            while (!Directory.Exists(Path.Combine(root, "002_Dordaria")))
                root = Path.GetDirectoryName(root);
            // The folder above the framework folder, e.g. Debug from bin/Debug/net10.0/, picks the
            // server build of the same configuration.
            var configuration = new DirectoryInfo(AppContext.BaseDirectory).Parent.Name;
            var dll = Path.Combine(root, "stubs", "GameServer", "bin", configuration, "net10.0", "GameServer.dll");
            server = Process.Start(new ProcessStartInfo("dotnet", $"\"{dll}\" \"{root}\"") { RedirectStandardOutput = true, UseShellExecute = false });
            // Waits at most 300 × 100 ms, 30 s, then returns whether or not the port has opened.
            for (int i = 0; i < 300 && !Listening(8080); i++)
                Thread.Sleep(100);
        }

        static bool Listening(int port)
        {
            // Any connection that opens counts as a listener, and it is closed at once.
            try { using (new TcpClient("127.0.0.1", port)) return true; }
            catch (SocketException) { return false; }
        }

        public void Dispose()
        {
            // Kill(true) also ends the process's children.
            if (server != null && !server.HasExited)
                server.Kill(true);
        }
    }

    [CollectionDefinition("Game")]
    public class GameCollection : ICollectionFixture<GameServerFixture> { }
}
