/*
 * Connects the game's route messages to the ProudNet RMI layer for the town socket. The
 * constructor builds a proxy and a stub, binds each of the stub's twenty callbacks to a handler,
 * and attaches both to the base connection. For outgoing messages, OnSendRoute picks the proxy
 * call that matches the payload's route type and stamps the RmiContext with that route's unique
 * ID. For incoming ones, each stub callback passes the raw bytes to OnReceiveRmi, tagged with the
 * same route type. Peer join and leave events become sync jobs pushed through JobHelper. The
 * RmiPro Marshaler is an empty subclass of the library's marshaler.
 */
using System;
using System.Collections.Generic;
using Nettention.Proud;
using UnityEngine;

namespace RmiPro
{
    public class Marshaler : Nettention.Proud.Marshaler
    {
        public Marshaler ()
        {
        }
    }
}

/// <summary>
/// Every route type needs three matching entries: a branch in OnSendRoute, a stub delegate in the
/// constructor and a TSOnRmi handler. A type with no OnSendRoute branch is logged and not sent.
/// </summary>
public class TownNetClient : ProudNetClient
{
    private RmiPro.Proxy rmiProxy;
    private RmiPro.Stub rmiStub;

    /// <summary>
    /// The base constructor receives TSocketType.TS together with the caller's message map, ACR
    /// flag and handlers, unchanged.
    /// </summary>
    public TownNetClient (System.Collections.Generic.Dictionary<int, System.Type> messageMap,
                          bool enableACR,
                          Core.Action<object, object> messageHandler,
                          Core.Action<SystemResult> exceptionHandler,
                          Core.Action disconnectionHandler)
                         : base (TSocketType.TS, enableACR, 
                                 messageMap, 
                                 messageHandler, exceptionHandler, 
                                 disconnectionHandler)
    {
        this.rmiProxy = new RmiPro.Proxy ();
        this.rmiStub = new RmiPro.Stub ();

        // Each delegate maps one incoming RMI to its TSOnRmi handler. The twenty assignments are
        // in the same order as the twenty send branches in OnSendRoute.
        this.rmiStub.Emotion = new RmiPro.Stub.EmotionDelegate (TSOnRmiEmotion);
        this.rmiStub.PositionSpawn = new RmiPro.Stub.PositionSpawnDelegate (TSOnRmiPositionSpawn);
        this.rmiStub.PositionMove = new RmiPro.Stub.PositionMoveDelegate (TSOnRmiPositionMove);
        this.rmiStub.FurnitureSit = new RmiPro.Stub.FurnitureSitDelegate (TSOnRmiFurnitureSit);
        this.rmiStub.FieldDecoSit = new RmiPro.Stub.FieldDecoSitDelegate (TSOnRmiFieldDecoSit);
        this.rmiStub.FacilitySit = new RmiPro.Stub.FacilitySitDelegate (TSOnRmiFacilitySit);
        this.rmiStub.Unsit = new RmiPro.Stub.UnsitDelegate (TSOnRmiUnsit);
        this.rmiStub.FurnitureLie = new RmiPro.Stub.FurnitureLieDelegate (TSOnRmiFurnitureLie);
        this.rmiStub.FieldDecoLie = new RmiPro.Stub.FieldDecoLieDelegate (TSOnRmiFieldDecoLie);
        this.rmiStub.FacilityLie = new RmiPro.Stub.FacilityLieDelegate (TSOnRmiFacilityLie);
        this.rmiStub.Unlie = new RmiPro.Stub.UnlieDelegate (TSOnRmiUnlie);
        this.rmiStub.FurniturePlay = new RmiPro.Stub.FurniturePlayDelegate (TSOnRmiFurniturePlay);
        this.rmiStub.FieldDecoPlay = new RmiPro.Stub.FieldDecoPlayDelegate (TSOnRmiFieldDecoPlay);
        this.rmiStub.FacilityPlay = new RmiPro.Stub.FacilityPlayDelegate (TSOnRmiFacilityPlay);
        this.rmiStub.Unplay = new RmiPro.Stub.UnplayDelegate (TSOnRmiUnplay);
        this.rmiStub.FurnitureDice = new RmiPro.Stub.FurnitureDiceDelegate (TSOnRmiFurnitureDice);
        this.rmiStub.FieldDecoDice = new RmiPro.Stub.FieldDecoDiceDelegate (TSOnRmiFieldDecoDice);
        this.rmiStub.FacilityDice = new RmiPro.Stub.FacilityDiceDelegate (TSOnRmiFacilityDice);
        this.rmiStub.PondFishing = new RmiPro.Stub.PondFishingDelegate (TSOnRmiPondFishing);
        this.rmiStub.UpdateState = new RmiPro.Stub.UpdateStateDelegate (TSOnRmiUpdateState);

        // Proxy and stub are attached only after every delegate has been assigned, so the stub is
        // fully wired when it is registered.
        this.conn.AttachProxy (this.rmiProxy);
        this.conn.AttachStub (this.rmiStub);
    }

    protected override void OnP2PMemberJoin (HostID memberHostId, HostID groupHostId, int memberCount, ByteArray customField)
    {
        base.OnP2PMemberJoin (memberHostId, groupHostId, memberCount, customField);

        // A null or empty customField gets only the base handling. A non-empty one also queues a
        // SyncP2PJoin job for that member and group.
        if (customField != null && customField.Count > 0)
        {
            Job job = Jobs.SyncP2PJoin (memberHostId, groupHostId);
            JobHelper.Push (job, true);
        }
    }

    protected override void OnP2PMemberLeave (HostID memberHostId, HostID groupHostId, int memberCount)
    {
        base.OnP2PMemberLeave (memberHostId, groupHostId, memberCount);
        
        // Unlike a join, a leave always queues a sync job, whatever the member count.
        Job job = Jobs.SyncP2PLeave (memberHostId, groupHostId);
        JobHelper.Push (job, true);
    }

    protected override void OnP2PMemberOffline (Nettention.Proud.RemoteOfflineEventArgs args)
    {
        base.OnP2PMemberOffline (args);
    }

    protected override void OnP2PMemberOnline (Nettention.Proud.RemoteOnlineEventArgs args)
    {
        base.OnP2PMemberOnline (args);
    }

    /// <summary>
    /// groupId is cast straight to HostID and used as the send target. Each branch sets a fixed
    /// uniqueID and turns enableLoopback off on the caller's context, then calls the proxy method
    /// of the same name. ret carries the proxy's result and stays false for an unknown payload.
    /// </summary>
    protected override bool OnSendRoute (int groupId, QuavaRix.RouteBase payload, RmiContext rmiCtx, ByteArray data)
    {
        bool ret = false;

        // The type tests run top to bottom and the first match wins. IDs run from 1001 for Emotion
        // to 1020 for UpdateState, in the same order as the stub assignments.
        if (payload is QuavaRix.EmotionRoute)
        {
            rmiCtx.uniqueID = 1001;
            rmiCtx.enableLoopback = false;
            ret = this.rmiProxy.Emotion ((HostID)groupId, rmiCtx, data);
        }
        else if (payload is QuavaRix.PositionSpawnRoute)
        {
            // Example: a PositionSpawnRoute payload gets uniqueID 1002 and goes out through
            // rmiProxy.PositionSpawn. The receiving handler for the same RMI in this class is
            // TSOnRmiPositionSpawn.
            rmiCtx.uniqueID = 1002;
            rmiCtx.enableLoopback = false;
            ret = this.rmiProxy.PositionSpawn ((HostID)groupId, rmiCtx, data);
        }
        else if (payload is QuavaRix.PositionMoveRoute)
        {
            rmiCtx.uniqueID = 1003;
            rmiCtx.enableLoopback = false;
            ret = this.rmiProxy.PositionMove ((HostID)groupId, rmiCtx, data);
        }
        else if (payload is QuavaRix.FurnitureSitRoute)
        {
            rmiCtx.uniqueID = 1004;
            rmiCtx.enableLoopback = false;
            ret = this.rmiProxy.FurnitureSit ((HostID)groupId, rmiCtx, data);
        }
        else if (payload is QuavaRix.FieldDecoSitRoute)
        {
            rmiCtx.uniqueID = 1005;
            rmiCtx.enableLoopback = false;
            ret = this.rmiProxy.FieldDecoSit ((HostID)groupId, rmiCtx, data);
        }
        else if (payload is QuavaRix.FacilitySitRoute)
        {
            rmiCtx.uniqueID = 1006;
            rmiCtx.enableLoopback = false;
            ret = this.rmiProxy.FacilitySit ((HostID)groupId, rmiCtx, data);
        }
        else if (payload is QuavaRix.UnsitRoute)
        {
            rmiCtx.uniqueID = 1007;
            rmiCtx.enableLoopback = false;
            ret = this.rmiProxy.Unsit ((HostID)groupId, rmiCtx, data);
        }
        else if (payload is QuavaRix.FurnitureLieRoute)
        {
            rmiCtx.uniqueID = 1008;
            rmiCtx.enableLoopback = false;
            ret = this.rmiProxy.FurnitureLie ((HostID)groupId, rmiCtx, data);
        }
        else if (payload is QuavaRix.FieldDecoLieRoute)
        {
            rmiCtx.uniqueID = 1009;
            rmiCtx.enableLoopback = false;
            ret = this.rmiProxy.FieldDecoLie ((HostID)groupId, rmiCtx, data);
        }
        else if (payload is QuavaRix.FacilityLieRoute)
        {
            rmiCtx.uniqueID = 1010;
            rmiCtx.enableLoopback = false;
            ret = this.rmiProxy.FacilityLie ((HostID)groupId, rmiCtx, data);
        }
        else if (payload is QuavaRix.UnlieRoute)
        {
            rmiCtx.uniqueID = 1011;
            rmiCtx.enableLoopback = false;
            ret = this.rmiProxy.Unlie ((HostID)groupId, rmiCtx, data);
        }
        else if (payload is QuavaRix.FurniturePlayRoute)
        {
            rmiCtx.uniqueID = 1012;
            rmiCtx.enableLoopback = false;
            ret = this.rmiProxy.FurniturePlay ((HostID)groupId, rmiCtx, data);
        }
        else if (payload is QuavaRix.FieldDecoPlayRoute)
        {
            rmiCtx.uniqueID = 1013;
            rmiCtx.enableLoopback = false;
            ret = this.rmiProxy.FieldDecoPlay ((HostID)groupId, rmiCtx, data);
        }
        else if (payload is QuavaRix.FacilityPlayRoute)
        {
            rmiCtx.uniqueID = 1014;
            rmiCtx.enableLoopback = false;
            ret = this.rmiProxy.FacilityPlay ((HostID)groupId, rmiCtx, data);
        }
        else if (payload is QuavaRix.UnplayRoute)
        {
            rmiCtx.uniqueID = 1015;
            rmiCtx.enableLoopback = false;
            ret = this.rmiProxy.Unplay ((HostID)groupId, rmiCtx, data);
        }
        else if (payload is QuavaRix.FurnitureDiceRoute)
        {
            rmiCtx.uniqueID = 1016;
            rmiCtx.enableLoopback = false;
            ret = this.rmiProxy.FurnitureDice ((HostID)groupId, rmiCtx, data);
        }
        else if (payload is QuavaRix.FieldDecoDiceRoute)
        {
            rmiCtx.uniqueID = 1017;
            rmiCtx.enableLoopback = false;
            ret = this.rmiProxy.FieldDecoDice ((HostID)groupId, rmiCtx, data);
        }
        else if (payload is QuavaRix.FacilityDiceRoute)
        {
            rmiCtx.uniqueID = 1018;
            rmiCtx.enableLoopback = false;
            ret = this.rmiProxy.FacilityDice ((HostID)groupId, rmiCtx, data);
        }
        else if (payload is QuavaRix.PondFishingRoute)
        {
            rmiCtx.uniqueID = 1019;
            rmiCtx.enableLoopback = false;
            ret = this.rmiProxy.PondFishing ((HostID)groupId, rmiCtx, data);
        }
        else if (payload is QuavaRix.UpdateStateRoute)
        {
            rmiCtx.uniqueID = 1020;
            rmiCtx.enableLoopback = false;
            ret = this.rmiProxy.UpdateState ((HostID)groupId, rmiCtx, data);
        }
        else
        {
            // A null payload fails every type test and reaches this line, where GetType throws.
            // Any other unmatched payload is logged and false is returned without sending.
            NCon.LogError ("[OnSendRoute] Unknown message, payload:{0}", payload.GetType ());
        }

        return ret;
    }

    /// <summary>
    /// Each handler forwards the raw bytes to OnReceiveRmi together with the route type they belong
    /// to, then returns true to the stub.
    /// </summary>
    private bool TSOnRmiEmotion (HostID remote, RmiContext rmiContext, ByteArray payload)
    {
        OnReceiveRmi (remote, rmiContext, typeof (QuavaRix.EmotionRoute), payload);
        return true;
    }

    private bool TSOnRmiPositionSpawn (HostID remote, RmiContext rmiContext, ByteArray payload)
    {
        OnReceiveRmi (remote, rmiContext, typeof (QuavaRix.PositionSpawnRoute), payload);
        return true;
    }

    /// <summary>
    /// Receiving side of the 1003 branch, tagged as PositionMoveRoute.
    /// </summary>
    private bool TSOnRmiPositionMove (HostID remote, RmiContext rmiContext, ByteArray payload)
    {
        OnReceiveRmi (remote, rmiContext, typeof (QuavaRix.PositionMoveRoute), payload);
        return true;
    }

    /// <summary>
    /// Receiving side of the 1004 branch, tagged as FurnitureSitRoute.
    /// </summary>
    private bool TSOnRmiFurnitureSit (HostID remote, RmiContext rmiContext, ByteArray payload)
    {
        OnReceiveRmi (remote, rmiContext, typeof (QuavaRix.FurnitureSitRoute), payload);
        return true;
    }

    private bool TSOnRmiFieldDecoSit (HostID remote, RmiContext rmiContext, ByteArray payload)
    {
        OnReceiveRmi (remote, rmiContext, typeof (QuavaRix.FieldDecoSitRoute), payload);
        return true;
    }

    private bool TSOnRmiFacilitySit (HostID remote, RmiContext rmiContext, ByteArray payload)
    {
        OnReceiveRmi (remote, rmiContext, typeof (QuavaRix.FacilitySitRoute), payload);
        return true;
    }

    /// <summary>
    /// Receiving side of the 1007 branch, tagged as UnsitRoute.
    /// </summary>
    private bool TSOnRmiUnsit (HostID remote, RmiContext rmiContext, ByteArray payload)
    {
        OnReceiveRmi (remote, rmiContext, typeof (QuavaRix.UnsitRoute), payload);
        return true;
    }

    private bool TSOnRmiFurnitureLie (HostID remote, RmiContext rmiContext, ByteArray payload)
    {
        OnReceiveRmi (remote, rmiContext, typeof (QuavaRix.FurnitureLieRoute), payload);
        return true;
    }

    private bool TSOnRmiFieldDecoLie (HostID remote, RmiContext rmiContext, ByteArray payload)
    {
        OnReceiveRmi (remote, rmiContext, typeof (QuavaRix.FieldDecoLieRoute), payload);
        return true;
    }

    private bool TSOnRmiFacilityLie (HostID remote, RmiContext rmiContext, ByteArray payload)
    {
        OnReceiveRmi (remote, rmiContext, typeof (QuavaRix.FacilityLieRoute), payload);
        return true;
    }

    /// <summary>
    /// Receiving side of the 1011 branch, tagged as UnlieRoute.
    /// </summary>
    private bool TSOnRmiUnlie (HostID remote, RmiContext rmiContext, ByteArray payload)
    {
        OnReceiveRmi (remote, rmiContext, typeof (QuavaRix.UnlieRoute), payload);
        return true;
    }

    private bool TSOnRmiFurniturePlay (HostID remote, RmiContext rmiContext, ByteArray payload)
    {
        OnReceiveRmi (remote, rmiContext, typeof (QuavaRix.FurniturePlayRoute), payload);
        return true;
    }

    private bool TSOnRmiFieldDecoPlay (HostID remote, RmiContext rmiContext, ByteArray payload)
    {
        OnReceiveRmi (remote, rmiContext, typeof (QuavaRix.FieldDecoPlayRoute), payload);
        return true;
    }

    private bool TSOnRmiFacilityPlay (HostID remote, RmiContext rmiContext, ByteArray payload)
    {
        OnReceiveRmi (remote, rmiContext, typeof (QuavaRix.FacilityPlayRoute), payload);
        return true;
    }

    /// <summary>
    /// Receiving side of the 1015 branch, tagged as UnplayRoute.
    /// </summary>
    private bool TSOnRmiUnplay (HostID remote, RmiContext rmiContext, ByteArray payload)
    {
        OnReceiveRmi (remote, rmiContext, typeof (QuavaRix.UnplayRoute), payload);
        return true;
    }

    /// <summary>
    /// Receiving side of the 1016 branch, tagged as FurnitureDiceRoute.
    /// </summary>
    private bool TSOnRmiFurnitureDice (HostID remote, RmiContext rmiContext, ByteArray payload)
    {
        OnReceiveRmi (remote, rmiContext, typeof (QuavaRix.FurnitureDiceRoute), payload);
        return true;
    }

    private bool TSOnRmiFieldDecoDice (HostID remote, RmiContext rmiContext, ByteArray payload)
    {
        OnReceiveRmi (remote, rmiContext, typeof (QuavaRix.FieldDecoDiceRoute), payload);
        return true;
    }

    private bool TSOnRmiFacilityDice (HostID remote, RmiContext rmiContext, ByteArray payload)
    {
        OnReceiveRmi (remote, rmiContext, typeof (QuavaRix.FacilityDiceRoute), payload);
        return true;
    }

    /// <summary>
    /// Receiving side of the 1019 branch, tagged as PondFishingRoute.
    /// </summary>
    private bool TSOnRmiPondFishing (HostID remote, RmiContext rmiContext, ByteArray payload)
    {
        OnReceiveRmi (remote, rmiContext, typeof (QuavaRix.PondFishingRoute), payload);
        return true;
    }

    /// <summary>
    /// Receiving side of the 1020 branch, the last route type, tagged as UpdateStateRoute.
    /// </summary>
    private bool TSOnRmiUpdateState (HostID remote, RmiContext rmiContext, ByteArray payload)
    {
        OnReceiveRmi (remote, rmiContext, typeof (QuavaRix.UpdateStateRoute), payload);
        return true;
    }
}
