using System.Net;
using QuavaRix;

/// <summary>
/// One server connection as NetworkManager drives it. Update delivers what arrived since the
/// last call, on the caller's thread.
/// </summary>
public interface INetClient
{
    void Open(string ip, int port);
    void Close();
    void Quit();
    void Update();
    void OnApplicationFocus(bool focus);

    ConnectionState GetConnectionState();
    bool IsOffline();
    bool GetPublicAddress(ref IPEndPoint ipEndPoint);
    int GetLocalHostID();

    void Send(ReqBase payload, object userData);
    void SendRoute(RouteBase payload, P2POption p2pOption);
    void SendRouteTo(int groupId, RouteBase payload, P2POption p2pOption);

    void PrintStats();
}
