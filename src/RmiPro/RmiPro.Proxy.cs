/*
 * Sends each town P2P call by id. The public methods differ only in the RmiID they pass, and all
 * of them go through Call, which builds one message and sends it to a single HostID. The byte
 * order written in Call is what Stub.ProcessReceivedMessage reads back, and the bool each method
 * answers is RmiSend's result.
 */
using Nettention.Proud;

namespace RmiPro
{
    /// <summary>
    /// Sends the town's P2P calls: each writes its RMI id and the route bytes into a message for the
    /// given host or P2P group.
    /// </summary>
    public class Proxy : RmiProxy
    {
        /// <summary>
        /// The payload is sent as given; these methods neither read nor check it.
        /// </summary>
        public bool Emotion(HostID remote, RmiContext rmiContext, ByteArray payload)
        {
            return Call(Common.Emotion, remote, rmiContext, payload);
        }

        public bool PositionSpawn(HostID remote, RmiContext rmiContext, ByteArray payload)
        {
            return Call(Common.PositionSpawn, remote, rmiContext, payload);
        }

        /// <summary>
        /// Like every method here, this one forwards its own id from Common with the arguments
        /// unchanged.
        /// </summary>
        public bool PositionMove(HostID remote, RmiContext rmiContext, ByteArray payload)
        {
            return Call(Common.PositionMove, remote, rmiContext, payload);
        }

        public bool FurnitureSit(HostID remote, RmiContext rmiContext, ByteArray payload)
        {
            return Call(Common.FurnitureSit, remote, rmiContext, payload);
        }

        public bool FieldDecoSit(HostID remote, RmiContext rmiContext, ByteArray payload)
        {
            return Call(Common.FieldDecoSit, remote, rmiContext, payload);
        }

        public bool FacilitySit(HostID remote, RmiContext rmiContext, ByteArray payload)
        {
            return Call(Common.FacilitySit, remote, rmiContext, payload);
        }

        public bool Unsit(HostID remote, RmiContext rmiContext, ByteArray payload)
        {
            return Call(Common.Unsit, remote, rmiContext, payload);
        }

        public bool FurnitureLie(HostID remote, RmiContext rmiContext, ByteArray payload)
        {
            return Call(Common.FurnitureLie, remote, rmiContext, payload);
        }

        public bool FieldDecoLie(HostID remote, RmiContext rmiContext, ByteArray payload)
        {
            return Call(Common.FieldDecoLie, remote, rmiContext, payload);
        }

        public bool FacilityLie(HostID remote, RmiContext rmiContext, ByteArray payload)
        {
            return Call(Common.FacilityLie, remote, rmiContext, payload);
        }

        public bool Unlie(HostID remote, RmiContext rmiContext, ByteArray payload)
        {
            return Call(Common.Unlie, remote, rmiContext, payload);
        }

        public bool FurniturePlay(HostID remote, RmiContext rmiContext, ByteArray payload)
        {
            return Call(Common.FurniturePlay, remote, rmiContext, payload);
        }

        public bool FieldDecoPlay(HostID remote, RmiContext rmiContext, ByteArray payload)
        {
            return Call(Common.FieldDecoPlay, remote, rmiContext, payload);
        }

        public bool FacilityPlay(HostID remote, RmiContext rmiContext, ByteArray payload)
        {
            return Call(Common.FacilityPlay, remote, rmiContext, payload);
        }

        public bool Unplay(HostID remote, RmiContext rmiContext, ByteArray payload)
        {
            return Call(Common.Unplay, remote, rmiContext, payload);
        }

        public bool FurnitureDice(HostID remote, RmiContext rmiContext, ByteArray payload)
        {
            return Call(Common.FurnitureDice, remote, rmiContext, payload);
        }

        public bool FieldDecoDice(HostID remote, RmiContext rmiContext, ByteArray payload)
        {
            return Call(Common.FieldDecoDice, remote, rmiContext, payload);
        }

        public bool FacilityDice(HostID remote, RmiContext rmiContext, ByteArray payload)
        {
            return Call(Common.FacilityDice, remote, rmiContext, payload);
        }

        public bool PondFishing(HostID remote, RmiContext rmiContext, ByteArray payload)
        {
            return Call(Common.PondFishing, remote, rmiContext, payload);
        }

        /// <summary>
        /// The last call in the table; a new one would follow the same one-line pattern with its
        /// own Common id.
        /// </summary>
        public bool UpdateState(HostID remote, RmiContext rmiContext, ByteArray payload)
        {
            return Call(Common.UpdateState, remote, rmiContext, payload);
        }

        /// <summary>
        /// Every public method goes through here, so a change to the message layout changes all
        /// twenty calls at once.
        /// </summary>
        private bool Call(RmiID rmiId, HostID remote, RmiContext rmiContext, ByteArray payload)
        {
            // Each call builds a new message, so calls never share buffers.
            Message msg = new Message();
            // The id goes first because the receiving stub reads it first and switches on it.
            msg.Write(rmiId);
            // The ByteArray follows through the library's marshaler, and Stub reads it with the
            // matching Marshaler.Read.
            Marshaler.Write(msg, payload);
            // The one-element array sends only to remote, and the rmiContext passed in sets how
            // the message is delivered, such as reliably or not.
            return RmiSend(new HostID[] { remote }, rmiContext, msg);
        }
    }
}
