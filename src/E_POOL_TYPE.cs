/// <summary>
/// Pool types from World = 0 to Interior = 16, with Max = 17 equal to their count.
/// </summary>
public enum E_POOL_TYPE
{
    World = 0,
    CharacterPart,
    Creature,
    Animal,
    Fish,
    Tree,
    Flower,
    Site,
    Farm,
    Crop,
    Ranch,
    WildObject,
    Prop,
    Factory,
    FloorTile,
    Building,
    Interior,
    Max,
}
