/*
 * Unpacks incoming town P2P messages and routes them. ProcessReceivedMessage reads the RmiID and
 * the ByteArray in the order Proxy.Call writes them, then calls the public delegate field named
 * for that id. Handlers are assigned from outside, one per call, and each handler's bool becomes
 * the answer for its message. Ids not in Common get false.
 */
using Nettention.Proud;

namespace RmiPro
{
    /// <summary>
    /// Receives the town's P2P calls: reads the RMI id and the route bytes and hands them to the
    /// delegate of that call. A call whose delegate is unset is taken and dropped.
    /// </summary>
    public class Stub : RmiStub
    {
        /// <summary>
        /// There is one delegate type per call, each with the same parameters as the matching Proxy
        /// method.
        /// </summary>
        public delegate bool EmotionDelegate(HostID remote, RmiContext rmiContext, ByteArray payload);
        public delegate bool PositionSpawnDelegate(HostID remote, RmiContext rmiContext, ByteArray payload);
        public delegate bool PositionMoveDelegate(HostID remote, RmiContext rmiContext, ByteArray payload);
        public delegate bool FurnitureSitDelegate(HostID remote, RmiContext rmiContext, ByteArray payload);
        public delegate bool FieldDecoSitDelegate(HostID remote, RmiContext rmiContext, ByteArray payload);
        public delegate bool FacilitySitDelegate(HostID remote, RmiContext rmiContext, ByteArray payload);
        public delegate bool UnsitDelegate(HostID remote, RmiContext rmiContext, ByteArray payload);
        public delegate bool FurnitureLieDelegate(HostID remote, RmiContext rmiContext, ByteArray payload);
        public delegate bool FieldDecoLieDelegate(HostID remote, RmiContext rmiContext, ByteArray payload);
        public delegate bool FacilityLieDelegate(HostID remote, RmiContext rmiContext, ByteArray payload);
        public delegate bool UnlieDelegate(HostID remote, RmiContext rmiContext, ByteArray payload);
        public delegate bool FurniturePlayDelegate(HostID remote, RmiContext rmiContext, ByteArray payload);
        public delegate bool FieldDecoPlayDelegate(HostID remote, RmiContext rmiContext, ByteArray payload);
        public delegate bool FacilityPlayDelegate(HostID remote, RmiContext rmiContext, ByteArray payload);
        public delegate bool UnplayDelegate(HostID remote, RmiContext rmiContext, ByteArray payload);
        public delegate bool FurnitureDiceDelegate(HostID remote, RmiContext rmiContext, ByteArray payload);
        public delegate bool FieldDecoDiceDelegate(HostID remote, RmiContext rmiContext, ByteArray payload);
        public delegate bool FacilityDiceDelegate(HostID remote, RmiContext rmiContext, ByteArray payload);
        public delegate bool PondFishingDelegate(HostID remote, RmiContext rmiContext, ByteArray payload);
        public delegate bool UpdateStateDelegate(HostID remote, RmiContext rmiContext, ByteArray payload);

        /// <summary>
        /// These are public fields, so any code holding the stub can replace or clear a handler at
        /// any time. The next message uses whatever handler is set at that moment.
        /// </summary>
        public EmotionDelegate Emotion;
        public PositionSpawnDelegate PositionSpawn;
        public PositionMoveDelegate PositionMove;
        public FurnitureSitDelegate FurnitureSit;
        public FieldDecoSitDelegate FieldDecoSit;
        public FacilitySitDelegate FacilitySit;
        public UnsitDelegate Unsit;
        public FurnitureLieDelegate FurnitureLie;
        public FieldDecoLieDelegate FieldDecoLie;
        public FacilityLieDelegate FacilityLie;
        public UnlieDelegate Unlie;
        public FurniturePlayDelegate FurniturePlay;
        public FieldDecoPlayDelegate FieldDecoPlay;
        public FacilityPlayDelegate FacilityPlay;
        public UnplayDelegate Unplay;
        public FurnitureDiceDelegate FurnitureDice;
        public FieldDecoDiceDelegate FieldDecoDice;
        public FacilityDiceDelegate FacilityDice;
        public PondFishingDelegate PondFishing;
        public UpdateStateDelegate UpdateState;

        public override bool ProcessReceivedMessage(ReceivedMessage pa, object hostTag)
        {
            // Reads move through the message in order, so the id must be read before the payload.
            Message msg = pa.ReadOnlyMessage;
            RmiID rmiId;
            ByteArray payload;
            // A message too short for an id or a payload answers false before any handler runs.
            if (msg.Read(out rmiId) == false || Marshaler.Read(msg, out payload) == false)
            {
                return false;
            }

            // Handlers always get ReliableSend as their context, because Proxy writes only the id
            // and the payload into the message.
            RmiContext rmiContext = RmiContext.ReliableSend;
            // remote is the sender's host id, so a handler can tell which peer the call came from.
            HostID remote = pa.RemoteHostID;
            // Each case tests the delegate for null first, so || skips the call when no handler is
            // set and answers true.
            switch (rmiId)
            {
                case Common.Emotion:
                    // A null Emotion gives true and drops the payload; otherwise Emotion's own
                    // answer is returned.
                    return Emotion == null || Emotion(remote, rmiContext, payload);
                case Common.PositionSpawn:
                    return PositionSpawn == null || PositionSpawn(remote, rmiContext, payload);
                case Common.PositionMove:
                    return PositionMove == null || PositionMove(remote, rmiContext, payload);
                case Common.FurnitureSit:
                    // The furniture, field deco and facility variants of sit, lie, play and dice
                    // each get their own id and handler.
                    return FurnitureSit == null || FurnitureSit(remote, rmiContext, payload);
                case Common.FieldDecoSit:
                    return FieldDecoSit == null || FieldDecoSit(remote, rmiContext, payload);
                case Common.FacilitySit:
                    return FacilitySit == null || FacilitySit(remote, rmiContext, payload);
                case Common.Unsit:
                    // Unsit, Unlie and Unplay carry a payload too, read the same way as the rest.
                    return Unsit == null || Unsit(remote, rmiContext, payload);
                case Common.FurnitureLie:
                    return FurnitureLie == null || FurnitureLie(remote, rmiContext, payload);
                case Common.FieldDecoLie:
                    return FieldDecoLie == null || FieldDecoLie(remote, rmiContext, payload);
                case Common.FacilityLie:
                    return FacilityLie == null || FacilityLie(remote, rmiContext, payload);
                case Common.Unlie:
                    return Unlie == null || Unlie(remote, rmiContext, payload);
                case Common.FurniturePlay:
                    return FurniturePlay == null || FurniturePlay(remote, rmiContext, payload);
                case Common.FieldDecoPlay:
                    return FieldDecoPlay == null || FieldDecoPlay(remote, rmiContext, payload);
                case Common.FacilityPlay:
                    return FacilityPlay == null || FacilityPlay(remote, rmiContext, payload);
                case Common.Unplay:
                    return Unplay == null || Unplay(remote, rmiContext, payload);
                case Common.FurnitureDice:
                    return FurnitureDice == null || FurnitureDice(remote, rmiContext, payload);
                case Common.FieldDecoDice:
                    return FieldDecoDice == null || FieldDecoDice(remote, rmiContext, payload);
                case Common.FacilityDice:
                    return FacilityDice == null || FacilityDice(remote, rmiContext, payload);
                case Common.PondFishing:
                    return PondFishing == null || PondFishing(remote, rmiContext, payload);
                case Common.UpdateState:
                    // This is the last known id, 2020, and a new call needs its own case before
                    // default.
                    return UpdateState == null || UpdateState(remote, rmiContext, payload);
                default:
                    // An id outside 2001 to 2020 answers false, so this stub reports the message
                    // as not handled.
                    return false;
            }
        }
    }
}
