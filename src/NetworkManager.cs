/*
 * Owns one dispatch-server client and one town-server client, kept in an array indexed by
 * TSocketType and created lazily on first use. Both clients decode incoming message IDs through a
 * map built by reflection and report back through shared receive, exception and disconnect
 * callbacks. Replies that carry a NetJobContext go to that request's ack handler; everything else
 * goes to handlers registered per message type. Coroutines on a runner object made in Awake
 * connect, retry once, authenticate and then watch for disconnects. Awake must run before any auth
 * session starts. SetDispatchServerAddress must be called before the dispatch server is opened.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Reflection;
using QuavaRix;
using Core;

/// <summary>
/// Plain host/port pair; ToString renders it as "host:port".
/// </summary>
public class TLNet_ServerAddr
{
    public string ip;
    public int port;

    public TLNet_ServerAddr(string ip, int port)
    {
        this.ip = ip;
        this.port = port;
    }

    public override string ToString()
    {
        return string.Format("{0}:{1}", ip, port);
    }
}

public class NetworkManager : ManagerBase<NetworkManager>, IUpdatable
{
    /// <summary>
    /// Slots are filled by Initialize and are null until then. The loops in Update, Close and the
    /// others depend on both slots being set.
    /// </summary>
    private INetClient[] netClients = new INetClient[2];

    /// <summary>
    /// serverNow is the server time from the last account-auth ack; syncTime is the local clock
    /// reading when that ack arrived.
    /// </summary>
    private DateTime serverNow;
    private DateTime syncTime;
    private JobRunner runner;

    private TLNet_ServerAddr dsAddress;

    /// <summary>
    /// Built once by GenerateMessageMap and passed to both clients so they can turn a received ID
    /// into a payload type.
    /// </summary>
    private Dictionary<int, Type> messageIDToType = new Dictionary<int, Type>();
    /// <summary>
    /// Looked up by exact runtime type for ErrorAck and for messages without a request context,
    /// such as notifications and routes.
    /// </summary>
    private Dictionary<Type, Core.Action<object, object>> messageHandlers = new Dictionary<Type, Core.Action<object, object>>();
    public Dictionary<Type, Core.Action<object, object>> MessageHandlers
    {
        get
        {
            return messageHandlers;
        }
    }

    public NetworkManager()
    {
    }

    /// <summary>
    /// Example: an ack arrives at local 12:00:00 carrying server 12:00:05; at local 12:00:10 the
    /// offset is 10s, giving 12:00:15. If the local clock has moved backward, serverNow is returned
    /// unchanged. Before any sync both fields are default, so the result is about local time.
    /// </summary>
    public DateTime Now
    {
        get
        {
            TimeSpan offset = DateTime.Now - syncTime;

            if (offset.Ticks > 0)
            {
                return serverNow + offset;
            }
            else
            {
                return serverNow;
            }
        }
    }

    /// <summary>
    /// Creates the runner only once; the Begin*AuthSession coroutines run on it.
    /// </summary>
    public override void Awake()
    {
        if (runner == null)
        {
            GameObject go = new GameObject("Net");
            GameManager.Scene.AttachRunner(go);
            runner = GOHelper.GetComponent<JobRunner>(go);
        }
    }

    /// <summary>
    /// Stamped when a bye is sent, and also by Initialize. A town connect started soon after either
    /// one waits first.
    /// </summary>
    private DateTime tsByeTime;
    private bool initialized = false;

    /// <summary>
    /// Callers that may be the first to touch a client call this; other methods return early when
    /// not initialized.
    /// </summary>
    private void Initialize()
    {
        if (initialized == false)
        {
            GenerateMessageMap();

            // Both clients share the same map and callbacks, so messages from either socket go
            // through OnReceivedMessage.
            netClients[(int)TSocketType.DS] = new ProudNetClient(TSocketType.DS, false, messageIDToType, OnReceivedMessage, OnException, OnDisconnect);
            netClients[(int)TSocketType.TS] = new TownNetClient(messageIDToType, true, OnReceivedMessage, OnException, OnDisconnect);

            tsByeTime = DateTime.Now;
        }

        initialized = true;
    }

    /// <summary>
    /// Concrete public subclasses of AckBase, NotiBase and RouteBase get an ID from
    /// MessageHash.ToId. Requests are registered only with NetStats. Two types with the same ID
    /// make Dictionary.Add throw, which stops initialization.
    /// </summary>
    private void GenerateMessageMap()
    {
        Type RequestType = typeof(ReqBase);
        Type ResponseType = typeof(AckBase);
        Type NotificationType = typeof(NotiBase);
        Type RouteType = typeof(RouteBase);

        // Only the assembly that defines AckBase is scanned, so message types outside it cannot be
        // decoded.
        Type[] requestTypes = ResponseType.Assembly.GetExportedTypes();
        foreach (Type item in requestTypes)
        {
            if (item.IsPublic == false)
            {
                continue;
            }

            if (item.IsClass == false)
            {
                continue;
            }

            if (item.IsAbstract == true)
            {
                continue;
            }

            if (item.IsSubclassOf(ResponseType) == true || item.IsSubclassOf(NotificationType) == true || item.IsSubclassOf(RouteType) == true)
            {
                int id = MessageHash.ToId(item);

                messageIDToType.Add(id, item);

                if (GameConfig.EnableNetStats == true)
                {
                    NetStats.RegisterType(item);
                }
            }
            else
            {
                if (GameConfig.EnableNetStats == true && item.IsSubclassOf(RequestType) == true)
                {
                    NetStats.RegisterType(item);
                }
            }
        }
    }

    /// <summary>
    /// Pumps both clients each frame; incoming messages and queued sends are processed here.
    /// </summary>
    public void Update()
    {
        if (initialized == false)
        {
            return;
        }

        for (int i = 0; i < netClients.Length; ++i)
        {
            netClients[i].Update();
        }
    }

    public override void UnloadGame()
    {
        if (initialized == false)
        {
            return;
        }

        for (int i = 0; i < netClients.Length; ++i)
        {
            netClients[i].Close();
        }
    }

    public void SetDispatchServerAddress(TLNet_ServerAddr dsAddress)
    {
        this.dsAddress = dsAddress;
    }

    public ConnectionState GetConnectionState(TSocketType socketType)
    {
        Initialize();
        return netClients[(int)socketType].GetConnectionState();
    }

    public bool IsOffline(TSocketType socketType)
    {
        Initialize();
        return netClients[(int) socketType].IsOffline();
    }
    
    public bool GetPublicAddress(TSocketType socketType, ref IPEndPoint ipEndPoint)
    {
        return netClients[(int)socketType].GetPublicAddress(ref ipEndPoint);
    }

    public void OpenDispatchServer()
    {
        Initialize();
        netClients[(int)TSocketType.DS].Open(dsAddress.ip, dsAddress.port);
    }

    public void CloseDispatchServer()
    {
        if (initialized == false)
        {
            return;
        }

        netClients[(int)TSocketType.DS].Close();
    }

    public void OpenTownServer(string ip, int port)
    {
        Initialize();
        netClients[(int)TSocketType.TS].Open(ip, port);
    }

    public void CloseTownServer()
    {
        if (initialized == false)
        {
            return;
        }

        // The bye is only attempted on a live connection; otherwise the client is just closed.
        if (netClients[(int)TSocketType.TS].GetConnectionState() == ConnectionState.Connected)
        {
            NetworkHelper.SendTSAccountBye(); // NOTE: 바이 패킷. ㅠㅠ
            // This stamp makes the next town connect wait, as ConnectToTSAndKeepTrackOfConnection
            // checks it.
            tsByeTime = DateTime.Now;
            netClients[(int)TSocketType.TS].Update(); // NOTE: 즉시 send 를 하기 위해서
        }
        

        netClients[(int)TSocketType.TS].Close();
    }
    
    public void OnApplicationFocus(bool focus)
    {
        if (initialized == false)
        {
            return;
        }

        for (int i = 0; i < netClients.Length; ++i)
        {
            netClients[i].OnApplicationFocus(focus);
        }
    }

    public void OnApplicationQuit()
    {
        if (initialized == false)
        {
            return;
        }

        for (int i = 0; i < netClients.Length; ++i)
        {
            netClients[i].Quit();
        }
    }
    
    public int GetLocalHostID()
    {
        Initialize();
        return netClients[(int)TSocketType.TS].GetLocalHostID();
    }

    /// <summary>
    /// userData is handed to the client and comes back as userData in OnReceivedMessage.
    /// </summary>
    public void Send(TSocketType socketType, ReqBase payload, object userData)
    {
        if (initialized == false)
        {
            return;
        }

        netClients[(int)socketType].Send(payload, userData);
    }

    /// <summary>
    /// The caller fills in ackHandler and ackAsJob on the returned context before the reply
    /// arrives. The result is null before initialization, so callers must check it.
    /// </summary>
    public NetJobContext Send(TSocketType socketType, ReqBase payload)
    {
        if (initialized == false)
        {
            return null;
        }

        EventLogManager.Instance.SetSceneData(EventKeys.NetSend, payload.GetType().ToString());

        NetJobContext netJobContext = new NetJobContext();
        netClients[(int)socketType].Send(payload, netJobContext);
        return netJobContext;
    }

    public NetJobContext SendToDS(ReqBase payload)
    {
        if (initialized == false)
        {
            return null;
        }

        return Send(TSocketType.DS, payload);
    }

    public NetJobContext SendToTS(ReqBase payload)
    {
        if (initialized == false)
        {
            return null;
        }

        return Send(TSocketType.TS, payload);
    }

    public void SendRoute(TSocketType socketType, RouteBase payload, P2POption p2pOption)
    {
        if (initialized == false)
        {
            return;
        }

        netClients[(int)socketType].SendRoute(payload, p2pOption);
    }

    public void SendRouteTo(TSocketType socketType, int groupId, RouteBase payload, P2POption p2pOption)
    {
        if (initialized == false)
        {
            return;
        }

        netClients[(int)socketType].SendRouteTo(groupId, payload, p2pOption);
    }

    /// <summary>
    /// A non-error reply with a NetJobContext goes to that context's ack handler; if no handler is
    /// set, the reply is dropped. ErrorAck and context-free messages use messageHandlers. Only
    /// exact types match, so a subclass needs its own entry.
    /// </summary>
    private void OnReceivedMessage(object payload, object userData)
    {
        NetJobContext netJobContext = userData as NetJobContext;

        if (payload is ErrorAck == false && netJobContext != null)
        {
            if (payload is TSAccountAuthAck)
            {
                // Only the account-auth ack resynchronizes the clock used by Now.
                UpdateServerTime((payload as TSAccountAuthAck).ServerTime);
            }

            if (netJobContext.ackHandler != null)
            {
                // With ackAsJob the handler runs later from the JobHelper queue; otherwise it runs
                // inside this receive callback.
                if (netJobContext.ackAsJob == true)
                {
                    JobHelper.Push(new NetJob(netJobContext.ackHandler, payload, netJobContext));
                }
                else
                {
                    netJobContext.ackHandler(payload, netJobContext);
                }
            }
        }
        else
        {
            if (messageHandlers.TryGetValue(payload.GetType(), out Core.Action<object, object> action))
            {
                action(payload, userData);
            }
            else
            {
                DCon.LogError("No payload event handler: Type=" + payload.GetType());
            }
        }
    }

    /// <summary>
    /// Errors are queued through JobHelper for UIManager instead of being handled inside the client
    /// callback.
    /// </summary>
    private void OnException(SystemResult result)
    {
        JobHelper.Push(() =>
        {
            ManagerBase<UIManager>.Instance.ProcessSystemResult(result);
        });
    }

    private void OnDisconnect()
    {
        JobHelper.Push(() =>
        {
            ManagerBase<UIManager>.Instance.ProcessSystemResult(new SystemResult(SystemResultCode.Network_Disconnected));
        });
    }

    private void UpdateServerTime(DateTime serverNow)
    {
        this.serverNow = serverNow;
        this.syncTime = DateTime.Now;
    }

    public void DebugServerTime()
    {
        // Seven fractional digits show the full tick precision of DateTime.
        UnityEngine.Debug.Log("ServerNow: " + serverNow.ToString("yyyy-MM-dd HH:mm:ss.fffffff"));
        UnityEngine.Debug.Log("SyncTime: " + syncTime.ToString("yyyy-MM-dd HH:mm:ss.fffffff"));
        UnityEngine.Debug.Log("Now: " + Now.ToString("yyyy-MM-dd HH:mm:ss.fffffff"));
    }

    public void PrintStats()
    {
        if (initialized == false)
        {
            return;
        }
        for (int i = 0; i < netClients.Length; ++i)
        {
            netClients[i].PrintStats();
        }
    }

    /// <summary>
    /// Shared by both connection coroutines. It is replaced by each Begin*AuthSession and cleared
    /// by ReleaseAuthSessions.
    /// </summary>
    private IAuthContext authContext;

    public IAuthContext GetAuthContext()
    {
        return authContext;
    }

    public void BeginDSAuthSession(IAuthContext authContext)
    {
        // Stops every coroutine on the runner, including any town-connection tracking.
        runner.StopAllCoroutines();
        this.authContext = authContext;
        runner.StartCoroutine(ConnectToDSAndKeepTrackOfConnection());
    }

    /// <summary>
    /// Phase one polls every 0.1s in real time. Example: opened at t=0 and still connecting at
    /// 10.1s, it reopens; still connecting at 20.2s, it reports ConnectionFailed and ends with no
    /// disconnect tracking. Connected sends auth and moves on to phase two.
    /// </summary>
    private IEnumerator ConnectToDSAndKeepTrackOfConnection()
    {
        float connectionTime = Time.realtimeSinceStartup;

        int retryCount = 0;

        // An already-connected dispatch client skips opening and authenticates on the first poll.
        if (GetConnectionState(TSocketType.DS) == ConnectionState.Offline)
        {
            OpenDispatchServer();
        }

        bool quit = false;
        do
        {
            switch (GetConnectionState(TSocketType.DS))
            {
                case ConnectionState.Connecting:
                    if (Time.realtimeSinceStartup - connectionTime > 10f)
                    {
                        if (retryCount < 1)
                        {
                            CloseDispatchServer();
                            OpenDispatchServer();
                            connectionTime = Time.realtimeSinceStartup;
                            retryCount++;
                        }
                        else
                        {
                            OnException(new SystemResult(SystemResultCode.Network_ConnectionFailed));
                            yield break;
                        }
                    }

                    yield return new WaitForSecondsRealtime(0.1f);
                    break;
                case ConnectionState.Connected:
                    NetworkHelper.SendAuth(authContext);
                    quit = true;
                    break;
                case ConnectionState.Offline:
                    // Offline reports failure directly to UIManager, not queued. Phase two then
                    // sees Offline at once and also calls OnDSDisconnected.
                    SystemResultWithMessage result = new SystemResultWithMessage(SystemResultCode.Network_ConnectionFailed, string.Empty);
                    ManagerBase<UIManager>.Instance.ProcessSystemResult(result);
                    quit = true;
                    break;
            }
        } while (quit == false);

        // Polls until the dispatch socket goes offline, notifies the context once, and ends. The
        // continue goes to the loop condition, which exits.
        quit = false;
        do
        {
            switch (GetConnectionState(TSocketType.DS))
            {
                case ConnectionState.Offline:
                    authContext.OnDSDisconnected();
                    quit = true;
                    continue;
            }

            yield return new WaitForSecondsRealtime(0.1f);
        } while (quit == false);
    }

    public void BeginTSAuthSession(string ip, int port, IAuthContext nlContext)
    {
        // The town address is recorded on GameManager.Connection before any socket work.
        GameManager.Connection.TownUrl = ip;
        GameManager.Connection.TownPort = port;

        runner.StopAllCoroutines();
        authContext = nlContext;

        // Closing the town server here sends a bye if it was connected, which in turn delays the
        // new connect.
        CloseDispatchServer();
        CloseTownServer();

        runner.StartCoroutine(ConnectToTSAndKeepTrackOfConnection(ip, port));
    }

    private IEnumerator ConnectToTSAndKeepTrackOfConnection(string ip, int port)
    {
        // 0.6초 보다 작만큼 지나면 기다렸다가 서버와 접속 하기
        TimeSpan dt = DateTime.Now - tsByeTime;

        if (dt.TotalSeconds <= 0.6f)
        {
            // Example: a bye 0.2s ago gives a 0.4s wait; a bye 0.55s ago gives 0.05s, raised to
            // the 0.1s floor.
            float waitTime = Mathf.Max(0.6f - (float)dt.TotalSeconds, 0.1f);
            yield return new WaitForSecondsRealtime(waitTime);
        }

        float connectionTime = Time.realtimeSinceStartup;
        int retryCount = 0;

        if (GetConnectionState(TSocketType.TS) == ConnectionState.Offline)
        {
            OpenTownServer(ip, port);
        }

        bool quit = false;
        do
        {
            switch (GetConnectionState(TSocketType.TS))
            {
                case ConnectionState.Connecting:
                    if (Time.realtimeSinceStartup - connectionTime > 10f)
                    {
                        if (retryCount < 1)
                        {
                            CloseTownServer();
                            OpenTownServer(ip, port);
                            connectionTime = Time.realtimeSinceStartup;
                            retryCount++;
                        }
                        else
                        {
                            OnException(new SystemResult(SystemResultCode.Network_ConnectionFailed));
                            yield break;
                        }
                    }

                    // Uses scaled time, unlike the dispatch loop, so polling pauses while
                    // Time.timeScale is 0. The 10s timeout is still measured in real time.
                    yield return new WaitForSeconds(0.1f);
                    break;
                case ConnectionState.Connected:
                    NetworkHelper.SendTSAccountAuth(authContext);
                    quit = true;
                    break;
                // Offline ends phase one without a UI error. Phase two then calls OnTSDisconnected
                // on its first check.
                case ConnectionState.Offline:
                    quit = true;
                    break;
            }
        } while (quit == false);

        quit = false;
        do
        {
            switch (GetConnectionState(TSocketType.TS))
            {
                case ConnectionState.Offline:
                    authContext.OnTSDisconnected();
                    quit = true;
                    continue;
            }
            yield return new WaitForSeconds(0.1f);
        } while (quit == false);
    }

    /// <summary>
    /// Leaves the town connection open; only the dispatch socket and the tracking coroutines are
    /// torn down.
    /// </summary>
    public void ReleaseAuthSessions()
    {
        runner.StopAllCoroutines();
        authContext = null;
        CloseDispatchServer();
    }

    /// <summary>
    /// Also closes the town server, sending the bye if it is connected.
    /// </summary>
    public void EndAuthSessions()
    {
        ReleaseAuthSessions();
        CloseTownServer();
    }
}
