// Stand-in for Unity's legacy network enums UnityEngine.NetworkDisconnection and NetworkConnectionError (the engine
// is not on this machine); the messages that take them are never sent here.
namespace UnityEngine
{
    public enum NetworkDisconnection { LostConnection, Disconnected }

    public enum NetworkConnectionError { NoError, ConnectionFailed }
}
