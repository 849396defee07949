// Stand-in for the game's server machine: starts the HTTP API (127.0.0.1:8080, with the matchmaking
// service under /match/), the asset bundle server (127.0.0.1:7888) and the battle relay
// (TCP 127.0.0.1:8081); state lives in memory.
// Usage: GameServer [folder holding 002_Dordaria]; without it the folder is searched upward from
// the working folder, then from the program's folder. Ends on SIGTERM or Ctrl+C (stdin is not read).
using System;
using System.IO;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace GameServer
{
    public static class Program
    {
        public const int ApiPort = 8080;
        public const int AssetPort = 7888;

        public static async Task Main(string[] args)
        {
            var assets = new AssetServer(Path.Combine(FindRoot(args), "002_Dordaria", "AssetBundles", "Android"));
            var api = new ApiServer(new GameState());
            var relay = new BattleRelay();
            var matchmaker = new Matchmaker();

            var builder = WebApplication.CreateBuilder();
            builder.Logging.ClearProviders();
            builder.WebHost.UseUrls($"http://127.0.0.1:{ApiPort}", $"http://127.0.0.1:{AssetPort}");
            var app = builder.Build();
            app.Run(ctx => ctx.Connection.LocalPort == AssetPort ? assets.Handle(ctx)
                : ctx.Request.Path.StartsWithSegments("/match") ? matchmaker.Handle(ctx) : api.Handle(ctx));

            relay.Start();
            app.Lifetime.ApplicationStopping.Register(relay.Stop);
            await app.StartAsync();
            Console.WriteLine($"GameServer listening: api http://127.0.0.1:{ApiPort}, assets http://127.0.0.1:{AssetPort}/AssetBundles/Android/ ({assets.Folder}), relay tcp 127.0.0.1:{BattleRelay.Port}");
            await app.WaitForShutdownAsync();
        }

        /// <summary>The folder that holds 002_Dordaria: the first argument, else searched upward.</summary>
        static string FindRoot(string[] args)
        {
            if (args.Length > 0)
                return Path.GetFullPath(args[0]);
            foreach (var start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
                for (var d = new DirectoryInfo(start); d != null; d = d.Parent)
                    if (Directory.Exists(Path.Combine(d.FullName, "002_Dordaria")))
                        return d.FullName;
            return Directory.GetCurrentDirectory();
        }
    }
}
