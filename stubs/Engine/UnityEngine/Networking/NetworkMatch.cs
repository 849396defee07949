// Stand-in for Unity's matchmaking UnityEngine.Networking.Match (NetworkMatch, MatchInfo, MatchInfoSnapshot; the
// engine and its matchmaking service are not here). The matches live in this process: a match created is listed
// and can be joined until it is full. Each answer calls back at once.
using System;
using System.Collections.Generic;

namespace UnityEngine.Networking.Match
{
    public class MatchInfo
    {
        internal ulong networkId;
        internal string name;
        internal int size, maxSize;
    }

    public class MatchInfoSnapshot
    {
        public ulong networkId;
        public int currentSize;
    }

    public class NetworkMatch
    {
        static readonly List<MatchInfo> matches = new List<MatchInfo>();
        static ulong nextId = 1;

        public void CreateMatch(string matchName, uint matchSize, bool matchAdvertise, string matchPassword, string publicClientAddress,
            string privateClientAddress, int eloScoreForMatch, int requestDomain, Action<bool, string, MatchInfo> callback)
        {
            var match = new MatchInfo { networkId = nextId++, name = matchName, size = 1, maxSize = (int)matchSize };
            if (matchAdvertise) matches.Add(match);
            callback(true, "", match);
        }

        public void ListMatches(int startPageNumber, int resultPageSize, string matchNameFilter, bool filterOutPrivateMatchesFromResults,
            int eloScoreTarget, int requestDomain, Action<bool, string, List<MatchInfoSnapshot>> callback)
        {
            var list = new List<MatchInfoSnapshot>();
            foreach (var m in matches)
                if (m.name.Contains(matchNameFilter ?? ""))
                    list.Add(new MatchInfoSnapshot { networkId = m.networkId, currentSize = m.size });
            int from = Math.Min(startPageNumber * resultPageSize, list.Count);
            callback(true, "", list.GetRange(from, Math.Min(resultPageSize, list.Count - from)));
        }

        public void JoinMatch(ulong netId, string matchPassword, string publicClientAddress, string privateClientAddress,
            int eloScoreForClient, int requestDomain, Action<bool, string, MatchInfo> callback)
        {
            var match = matches.Find(m => m.networkId == netId);
            if (match == null || match.size >= match.maxSize)
            {
                callback(false, "no such match, or it is full", null);
                return;
            }
            match.size++;
            callback(true, "", match);
        }
    }
}
