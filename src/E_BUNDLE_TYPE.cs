/// <summary>
/// Asset bundle categories with explicit, non-contiguous values: 2–5, 10, 14, 18 and 19 are
/// unassigned, and Max is 28, one above GUITexItem, though only 20 categories exist.
/// </summary>
public enum E_BUNDLE_TYPE
{
    GameData            = 0,
    Animal              = 1,
    CharacterAnimation  = 6,
    CharacterFaceParts  = 7,
    CharacterEquipment  = 8,
    CharacterHairParts  = 9,
    Scaffolding         = 11,
    BuildingExterior    = 12,
    Interior            = 13,
    Factory             = 15,
    FieldDeco           = 16,
    Furniture           = 17,
    World               = 20,
    Prop                = 21,
    FX                  = 22,
    SoundMusic          = 23,
    UtilityObject       = 24,
    GUITex              = 25,
    GUITexFullscreen    = 26,
    GUITexItem          = 27,
    Max                 = 28,
}
