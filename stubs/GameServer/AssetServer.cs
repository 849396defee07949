// Stand-in for the game's asset bundle server: GET /AssetBundles/Android/<name> answers the file
// <folder>/<name> (name may hold '/'), 404 when it is missing.
using System;
using System.IO;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;

namespace GameServer
{
    public class AssetServer
    {
        const string Prefix = "/AssetBundles/Android/";

        public AssetServer(string folder)
        {
            Folder = Path.GetFullPath(folder);
        }

        public string Folder { get; }

        public Task Handle(HttpContext ctx)
        {
            string path = ctx.Request.Path.Value ?? string.Empty;
            if (path.StartsWith(Prefix, StringComparison.Ordinal))
            {
                string file = Path.GetFullPath(Path.Combine(Folder, path.Substring(Prefix.Length)));
                if (file.StartsWith(Folder + Path.DirectorySeparatorChar, StringComparison.Ordinal) && File.Exists(file))
                {
                    ctx.Response.ContentType = "application/octet-stream";
                    return ctx.Response.SendFileAsync(file);
                }
            }
            ctx.Response.StatusCode = 404;
            return Task.CompletedTask;
        }
    }
}
