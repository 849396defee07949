/*
 * Drives UNet matchmaking through the NetworkManager on the same GameObject, which Start caches,
 * so CreateRoom and FindInternetMatch must not run before Start. FindInternetMatch shows an
 * additive loading scene, lists matches and joins the first with fewer than two players. When none
 * qualifies it falls back to CreateRoom, which creates a four-player match and hosts it once
 * creation succeeds.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Networking.Match;
using UnityEngine.Networking;
using Dordaria.Core;
namespace Dordaria.NetCommunication
{
    public class NetworkManagerCustom : MonoBehaviour
    {
        NetworkManager nm;
        void Start()
        {

            nm = GetComponent<NetworkManager>();
            // Turns off UNet's script CRC check between client and server.
            NetworkCRC.scriptCRCCheck = false;
        }
        public void CreateRoom()
        {

            nm.StartMatchMaker();
            nm.matchMaker.CreateMatch("lol", 4, true, "", "", "", 0, 0, OnMatchCreate);
        }
        public void OnMatchCreate(bool success, string extendedInfo, MatchInfo matchInfo)
        {
            if (success)
            {
                var mio = matchInfo;
                // Listens on port 9000 with the match info before starting the host on the same
                // match; a failed creation does nothing.
                NetworkServer.Listen(mio, 9000);
                nm.StartHost(mio);
            }
        }


        public void FindInternetMatch()
        {
            SceneManager.LoadScene("loading", LoadSceneMode.Additive);
            nm.StartMatchMaker();
            nm.matchMaker.ListMatches(0, 10, "", true, 0, 0, OnInternetMatchList);
        }
        public void OnInternetMatchList(bool success, string extendedInfo, List<MatchInfoSnapshot> matches)
        {
            if (success)
            {
                // ctr starts at the match count and drops by one for each skipped match; break
                // leaves it above zero, so it reaches 0 only when nothing was joined. For example,
                // matches of size 2 and 3 give 0 and a new room, as does an empty list.
                int ctr = matches.Count;
                for (int i = 0; i < matches.Count; i++)
                {
                    if (matches[i].currentSize < 2)
                    {
                        nm.matchMaker.JoinMatch(matches[i].networkId, "", "", "", 0, 0, OnJoinInternetMatch);


                        break;
                    }

                    ctr--;

                }

                if (ctr == 0)
                    CreateRoom();
            }
        }

        void OnJoinInternetMatch(bool success, string extendedInfo, MatchInfo matchInfo)
        {
            if (success)
            {
                var mio = matchInfo;
                nm.StartClient(mio);


            }
            else
            {
                // A failed join unloads "loading" and does not create a room.
                SceneManager.UnloadSceneAsync(SceneManager.GetSceneByName("loading"));
            }
        }
        void OnDisconnectedFromMasterServer(NetworkDisconnection info)
        {
            CustomPrint.Q.print("ok",CustomPrint.Q.PrintType.Debug);
        }
        void OnFailedToConnectToMasterServer(NetworkConnectionError error)
        {
            CustomPrint.Q.print("okf", CustomPrint.Q.PrintType.Debug);
        }
        void OnDisconnectedFromServer(NetworkDisconnection info)
        {
            CustomPrint.Q.print("okf", CustomPrint.Q.PrintType.Debug);
        }
        void OnFailedToConnect(NetworkConnectionError error)
        {
            CustomPrint.Q.print("okf", CustomPrint.Q.PrintType.Debug);
        }
    }
}
