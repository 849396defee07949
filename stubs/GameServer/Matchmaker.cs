// Stand-in for Unity's matchmaking service, which the engine stand-in's NetworkMatch asks, so that every client sees
// the same matches. HTTP GET on the API's port, answers in JSON, state in memory:
//   /match/create?name=&size=&advertise=   a new match holding its creator: {success, networkId}
//   /match/list?filter=                    the advertised matches whose name holds the filter, oldest first:
//                                          {success, matches: [{networkId, currentSize}]}
//   /match/join?networkId=                 one more in a match not yet full: {success, networkId} or {success, error}
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;

namespace GameServer
{
    public class Matchmaker
    {
        class Match
        {
            public ulong networkId;
            public string name;
            public int currentSize, maxSize;
            public bool advertise;
        }

        readonly List<Match> matches = new List<Match>();

        public Task Handle(HttpContext ctx)
        {
            var q = ctx.Request.Query;
            object answer;
            lock (matches)
                switch (ctx.Request.Path.Value)
                {
                    case "/match/create":
                        var m = new Match
                        {
                            networkId = (ulong)matches.Count + 1, name = q["name"], currentSize = 1, maxSize = int.Parse(q["size"]),
                            advertise = bool.Parse(q["advertise"]),
                        };
                        matches.Add(m);
                        answer = new { success = true, m.networkId };
                        break;
                    case "/match/list":
                        answer = new
                        {
                            success = true,
                            matches = matches.Where(x => x.advertise && x.name.Contains(q["filter"].ToString()))
                                .Select(x => new { x.networkId, x.currentSize }).ToList(),
                        };
                        break;
                    case "/match/join":
                        var j = matches.Find(x => x.networkId.ToString() == q["networkId"]);
                        if (j == null || j.currentSize >= j.maxSize)
                            answer = new { success = false, error = "no such match, or it is full" };
                        else
                        {
                            j.currentSize++;
                            answer = new { success = true, j.networkId };
                        }
                        break;
                    default:
                        ctx.Response.StatusCode = 404;
                        return Task.CompletedTask;
                }
            ctx.Response.ContentType = "application/json; charset=utf-8";
            return ctx.Response.WriteAsync(JsonSerializer.Serialize(answer, ApiServer.Json));
        }
    }
}
