/*
 * Builds peer-to-peer route payloads and hands them to NetworkManager for delivery to the current
 * P2P group over the town socket. Each method creates a fresh payload and stamps it with the local
 * avatar ID and the caller's sync ID. It reads the group ID from DataManager at send time. UI
 * state updates go out unreliably; every other route goes out reliably.
 */
using QuavaRix;

public static partial class NetworkHelper
{
    #region P2P

    public static partial class P2P
    {
        public static void SendFacilityDice(long syncID, long facilityID, int number)
        {
            NetworkManager nm = ManagerBase<NetworkManager>.Instance;

            // Only the facility ID and the given number are added beyond the common actor and sync
            // IDs.
            FacilityDiceRoute routePayload = new FacilityDiceRoute();
            routePayload.ActorId = ManagerBase<DataManager>.Instance.GetMyAvatarID();
            routePayload.SyncId = syncID;
            routePayload.FacilityId = facilityID;
            routePayload.Number = number;

            // If NetworkManager has not created its clients yet, SendRouteTo returns without
            // sending, so this call is then a silent no-op.
            nm.SendRouteTo(TSocketType.TS, ManagerBase<DataManager>.Instance.GetP2PGroupID(), routePayload, P2POption.ReliableSend);
        }

        public static void SendUnplay(long syncID)
        {
            NetworkManager nm = ManagerBase<NetworkManager>.Instance;

            UnplayRoute routePayload = new UnplayRoute();
            routePayload.ActorId = ManagerBase<DataManager>.Instance.GetMyAvatarID();
            routePayload.SyncId = syncID;

            nm.SendRouteTo(TSocketType.TS, ManagerBase<DataManager>.Instance.GetP2PGroupID(), routePayload, P2POption.ReliableSend);
        }

        /// <summary>
        /// Returns the payload it sent, so the caller can keep the exact values peers received,
        /// including the converted positions.
        /// </summary>
        public static PondFishingRoute SendPondFishingCast(long syncID, string characterState, int fishRef, int fishSize, UnityEngine.Vector2 currentPos, UnityEngine.Vector2 corkPos)
        {
            NetworkManager nm = ManagerBase<NetworkManager>.Instance;

            PondFishingRoute routePayload = new PondFishingRoute();
            routePayload.ActorId = ManagerBase<DataManager>.Instance.GetMyAvatarID();
            routePayload.SyncId = syncID;
            routePayload.CharacterState = characterState;
            routePayload.FishRef = fishRef;
            routePayload.FishSize = fishSize;
            // Unity vectors are converted to the protocol's vector type before they are
            // serialized.
            routePayload.CurPos = currentPos.ToProtocolVector2();
            routePayload.CorkPos = corkPos.ToProtocolVector2();

            nm.SendRouteTo(TSocketType.TS, ManagerBase<DataManager>.Instance.GetP2PGroupID(), routePayload, P2POption.ReliableSend);

            return routePayload;
        }

        /// <summary>
        /// Same route type as the cast, but CurPos and CorkPos are not set here. fishRef and
        /// fishSize default to 0 for state-only updates.
        /// </summary>
        public static void SendPondFishing(long syncID, string characterState, int fishRef = 0, int fishSize = 0)
        {
            NetworkManager nm = ManagerBase<NetworkManager>.Instance;

            PondFishingRoute routePayload = new PondFishingRoute();
            routePayload.ActorId = ManagerBase<DataManager>.Instance.GetMyAvatarID();
            routePayload.SyncId = syncID;
            routePayload.CharacterState = characterState;
            routePayload.FishRef = fishRef;
            routePayload.FishSize = fishSize;

            nm.SendRouteTo(TSocketType.TS, ManagerBase<DataManager>.Instance.GetP2PGroupID(), routePayload, P2POption.ReliableSend);
        }

        public static void SendUpdateUIState(long syncID, UIState state)
        {
            NetworkManager nm = ManagerBase<NetworkManager>.Instance;

            UpdateStateRoute payload = new UpdateStateRoute();
            payload.ActorId = ManagerBase<DataManager>.Instance.GetMyAvatarID();
            payload.SyncId = syncID;
            // The enum is sent by member name, so renaming a UIState member changes the value
            // peers see.
            payload.UIState = state.ToString();

            // Unreliable delivery means a lost state update is not resent; only a later update
            // corrects the peers.
            nm.SendRouteTo(TSocketType.TS, ManagerBase<DataManager>.Instance.GetP2PGroupID(), payload, P2POption.UnreliableSend);
        }

    }

    #endregion
}
