namespace BehaviorTree
{
    /// <summary>
    /// Runtime type corresponding to BComplexType enum defined by BTEditor.
    /// </summary>
    public enum BComplexType
    {
        /// <summary>
        /// Numbering starts at 9 and must match the editor's enum exactly, since values are shared
        /// with it.
        /// </summary>
        StringDictionary = 9,
        Tuple = 10,
        Logic = 11,
        Math = 12,
        DateTime = 13,
        Pos = 14,
        Grid = 15,
        InstanceID = 16,
        GameObject = 17,
        WorldScene = 18,
        Town = 19,
        AvatarData = 20,

        // character-only
        Character = 21,
        NpcRef = 22,
        NpcData = 23,
        NpcManager = 24,
        ItemRef = 25,
        ItemObject = 26,
        BuildingRef = 27,
        InteriorData = 28,
        Trigger = 29,
        SpeakMessageEvent = 30,
        Perception = 31,
        GameConfig = 32,

        // agent character
        Agent = 33,
        AgentState = 34,

        // defined by BTEditor
        ActionButton = 35
    }
}
