// Stand-in for Unity's UnityEngine.Networking (NetworkManager, NetworkServer, NetworkCRC; the engine is not on this
// machine). No Unity networking runs here: the matchmaker is NetworkMatch (the server stand-in's matchmaking
// service), listening takes the call and does nothing more, and starting a host or a client loads the manager's
// online scene, as the engine does.
namespace UnityEngine.Networking
{
    using UnityEngine.Networking.Match;

    public class NetworkManager : MonoBehaviour
    {
        public NetworkMatch matchMaker;
        public string onlineScene;

        public void StartMatchMaker()
        {
            if (matchMaker == null) matchMaker = new NetworkMatch();
        }

        public void StartHost(MatchInfo info) => GoOnline();

        public void StartClient(MatchInfo info) => GoOnline();

        void GoOnline()
        {
            if (!string.IsNullOrEmpty(onlineScene)) SceneManagement.SceneManager.LoadScene(onlineScene);
        }
    }

    public static class NetworkServer
    {
        public static bool Listen(MatchInfo matchInfo, int listenPort) => true;
    }

    public static class NetworkCRC
    {
        public static bool scriptCRCCheck { get; set; } = true;
    }
}
