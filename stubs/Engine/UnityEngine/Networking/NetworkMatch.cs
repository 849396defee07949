// Stand-in for Unity's matchmaking UnityEngine.Networking.Match (NetworkMatch, MatchInfo, MatchInfoSnapshot; the
// engine and its matchmaking service are not here). The matches live in the server stand-in's matchmaking service
// (stubs/GameServer/Matchmaker.cs), which every client reaches at the server address of the file LocalServer in the
// working folder: a match created is listed and can be joined until it is full. Each answer calls back at once.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text.Json;

namespace UnityEngine.Networking.Match
{
    public class MatchInfo
    {
        internal ulong networkId;
    }

    public class MatchInfoSnapshot
    {
        public ulong networkId;
        public int currentSize;
    }

    public class NetworkMatch
    {
        static readonly HttpClient http = new HttpClient();

        static JsonElement Ask(string pathAndQuery) =>
            JsonDocument.Parse(http.GetStringAsync(File.ReadAllText("LocalServer").Trim() + pathAndQuery).Result).RootElement;

        static MatchInfo Info(JsonElement answer) =>
            answer.GetProperty("success").GetBoolean() ? new MatchInfo { networkId = answer.GetProperty("networkId").GetUInt64() } : null;

        static string Error(JsonElement answer) => answer.TryGetProperty("error", out var e) ? e.GetString() : "";

        public void CreateMatch(string matchName, uint matchSize, bool matchAdvertise, string matchPassword, string publicClientAddress,
            string privateClientAddress, int eloScoreForMatch, int requestDomain, Action<bool, string, MatchInfo> callback)
        {
            var answer = Ask($"/match/create?name={Uri.EscapeDataString(matchName)}&size={matchSize}&advertise={matchAdvertise}");
            callback(answer.GetProperty("success").GetBoolean(), Error(answer), Info(answer));
        }

        public void ListMatches(int startPageNumber, int resultPageSize, string matchNameFilter, bool filterOutPrivateMatchesFromResults,
            int eloScoreTarget, int requestDomain, Action<bool, string, List<MatchInfoSnapshot>> callback)
        {
            var list = new List<MatchInfoSnapshot>();
            foreach (var m in Ask("/match/list?filter=" + Uri.EscapeDataString(matchNameFilter ?? "")).GetProperty("matches").EnumerateArray())
                list.Add(new MatchInfoSnapshot { networkId = m.GetProperty("networkId").GetUInt64(), currentSize = m.GetProperty("currentSize").GetInt32() });
            int from = Math.Min(startPageNumber * resultPageSize, list.Count);
            callback(true, "", list.GetRange(from, Math.Min(resultPageSize, list.Count - from)));
        }

        public void JoinMatch(ulong netId, string matchPassword, string publicClientAddress, string privateClientAddress,
            int eloScoreForClient, int requestDomain, Action<bool, string, MatchInfo> callback)
        {
            var answer = Ask("/match/join?networkId=" + netId);
            callback(answer.GetProperty("success").GetBoolean(), Error(answer), Info(answer));
        }
    }
}
