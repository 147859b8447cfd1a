/*
 * Gives each town P2P call a fixed RmiID from 2001 to 2020. Proxy writes these ids and Stub
 * switches on them, so both sides must run with the same table. A new call takes the next free id,
 * 2021, and needs a Proxy method plus a Stub delegate and case. A repeated value would make two
 * case labels in Stub's switch equal, and that doesn't compile.
 */
using Nettention.Proud;

namespace RmiPro
{
    /// <summary>
    /// The RMI ids of the town's P2P calls. Each call carries one ByteArray: the Thrift body of the
    /// route of the same name.
    /// </summary>
    public static class Common
    {
        public const RmiID Emotion = (RmiID)(2000 + 1);
        public const RmiID PositionSpawn = (RmiID)(2000 + 2);
        public const RmiID PositionMove = (RmiID)(2000 + 3);
        public const RmiID FurnitureSit = (RmiID)(2000 + 4);
        public const RmiID FieldDecoSit = (RmiID)(2000 + 5);
        public const RmiID FacilitySit = (RmiID)(2000 + 6);
        public const RmiID Unsit = (RmiID)(2000 + 7);
        public const RmiID FurnitureLie = (RmiID)(2000 + 8);
        public const RmiID FieldDecoLie = (RmiID)(2000 + 9);
        public const RmiID FacilityLie = (RmiID)(2000 + 10);
        public const RmiID Unlie = (RmiID)(2000 + 11);
        public const RmiID FurniturePlay = (RmiID)(2000 + 12);
        public const RmiID FieldDecoPlay = (RmiID)(2000 + 13);
        public const RmiID FacilityPlay = (RmiID)(2000 + 14);
        public const RmiID Unplay = (RmiID)(2000 + 15);
        public const RmiID FurnitureDice = (RmiID)(2000 + 16);
        public const RmiID FieldDecoDice = (RmiID)(2000 + 17);
        public const RmiID FacilityDice = (RmiID)(2000 + 18);
        public const RmiID PondFishing = (RmiID)(2000 + 19);
        public const RmiID UpdateState = (RmiID)(2000 + 20);
    }
}
