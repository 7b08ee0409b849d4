// Plain stand-in of Unity's matchmaking service: an in-process list of matches. Create, list and join answer
// through their callbacks from what was created; a wrong password or a full match fails.
using System.Collections.Generic;
using UnityEngine.Networking.Types;

namespace UnityEngine.Networking.Match
{
    public class MatchInfo
    {
        public NetworkID networkId;
        public NetworkAccessToken accessToken = new NetworkAccessToken();
    }

    public class MatchInfoSnapshot
    {
        public NetworkID networkId;
        public string name;
        public int maxSize;
        public int currentSize;
        public bool isPrivate;
    }

    public class NetworkMatch : MonoBehaviour
    {
        public delegate void DataResponseDelegate<T>(bool success, string extendedInfo, T responseData);

        internal class Entry
        {
            public NetworkID id;
            public string name, password;
            public int size, players;
            public NetworkManager host;
        }
        internal static readonly List<Entry> matches = new List<Entry>();
        static ulong nextId = 1;

        public void CreateMatch(string matchName, uint matchSize, bool matchAdvertise, string matchPassword, string publicClientAddress, string privateClientAddress, int eloScoreForMatch, int requestDomain, DataResponseDelegate<MatchInfo> callback)
        {
            // matchAdvertise is ignored, so an unadvertised match still shows in ListMatches,
            // which Unity leaves out of its results.
            Entry e = new Entry { id = (NetworkID)nextId++, name = matchName, password = matchPassword ?? "", size = (int)matchSize, players = 1, host = GetComponent<NetworkManager>() };
            matches.Add(e);
            // The callback runs before CreateMatch returns, unlike Unity, which answers only after
            // its web request to the matchmaking service completes.
            callback(true, "", new MatchInfo { networkId = e.id });
        }

        public void ListMatches(int startPageNumber, int resultPageSize, string matchNameFilter, bool filterOutPrivateMatchesFromResults, int eloScoreTarget, int requestDomain, DataResponseDelegate<List<MatchInfoSnapshot>> callback)
        {
            List<MatchInfoSnapshot> list = new List<MatchInfoSnapshot>();
            foreach (Entry e in matches)
            {
                bool priv = e.password != "";
                if (priv && filterOutPrivateMatchesFromResults) continue;
                if (!string.IsNullOrEmpty(matchNameFilter) && !e.name.Contains(matchNameFilter)) continue;
                list.Add(new MatchInfoSnapshot { networkId = e.id, name = e.name, maxSize = e.size, currentSize = e.players, isPrivate = priv });
            }
            int first = startPageNumber * resultPageSize;
            callback(true, "", list.GetRange(System.Math.Min(first, list.Count), System.Math.Max(0, System.Math.Min(resultPageSize, list.Count - first))));
        }

        /// <summary>A join of a match hosted in this process connects to that host as a further connection.</summary>
        public void JoinMatch(NetworkID netId, string matchPassword, string publicClientAddress, string privateClientAddress, int eloScoreForClient, int requestDomain, DataResponseDelegate<MatchInfo> callback)
        {
            Entry e = matches.Find(m => m.id == netId);
            if (e == null) { callback(false, "Match not found", null); return; }
            if (e.password != (matchPassword ?? "")) { callback(false, "Wrong password", null); return; }
            if (e.players >= e.size) { callback(false, "Match full", null); return; }
            e.players++;
            if (e.host != null && e.host.hostedMatch != null && e.host.hostedMatch.networkId == e.id) e.host.ConnectRemote();
            callback(true, "", new MatchInfo { networkId = e.id });
        }
    }
}
