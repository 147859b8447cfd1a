/*
 * Finds assets by bundle type, bundle number and name, and hands back textures, prefabs and
 * spawned copies. Load and LoadAsync follow a build-wide flag: they read either through the lazily
 * made AssetBundleLoader or through Resources at the path GetResourcePath builds. In Resources
 * mode the bundle number only shapes that path. Textures pass through a static cache keyed by the
 * path, while each spawn calls LoadPrefab again and clones what it returns. The typed getters only
 * fix the bundle type and subfolder, and the ById ones first read the name and bundle number from
 * the blueprint tables.
 */
using System.Collections.Generic;
using UnityEngine;
using QuavaRix.Blueprint;

/// <summary>
/// Loads the game's assets by bundle type, bundle number and name: from the asset bundles once
/// AssetBundleLoader has them, otherwise from the Resources folders under
/// "ABs/{bundle type}[_{number:D3}]/{name}". Bundle number -1 is the package built into the app.
/// Textures are cached by path; prefabs are loaded once and instantiated on every spawn.
/// </summary>
public static class ResourceHelper
{
    /// <summary>
    /// Loading tips 1 and up come with the full assets; tip 0 is built into the app.
    /// </summary>
    const int LoadingTipCount = 10;

    /// <summary>
    /// The loader is shared by every bundle load, the URL setup and the full-assets check, and it
    /// is made on first use.
    /// </summary>
    static AssetBundleLoader assetBundleLoader;
    static readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

    public static AssetBundleLoader GetAssetBundleLoader()
    {
        // Unity's null check is also true for a destroyed loader, so a new GameObject replaces it.
        if (assetBundleLoader == null)
        {
            assetBundleLoader = new GameObject("AssetBundleLoader").AddComponent<AssetBundleLoader>();
        }
        return assetBundleLoader;
    }

    public static void SetAssetBundleUrls(List<string> urls)
    {
        GetAssetBundleLoader().SetAssetBundleUrls(urls);
    }

    public static bool IsFullAssetsLoaded()
    {
        return GetAssetBundleLoader().IsFullAssetsLoaded();
    }

    static string GetResourcePath(E_BUNDLE_TYPE bundleType, int bundleNumber, string resourceName)
    {
        // Bundle numbers 0 and -1 give no suffix: (Furniture, 0, "Icons/Chair") becomes
        // ABs/Furniture/Icons/Chair.
        if (bundleNumber <= 0)
            return "ABs/" + bundleType + "/" + resourceName;
        // D3 pads the number to three digits: bundle 7 gives ABs/Furniture_007/..., while 1234
        // stays 1234.
        return "ABs/" + bundleType + "_" + bundleNumber.ToString("D3") + "/" + resourceName;
    }

    static Object Load(E_BUNDLE_TYPE bundleType, int bundleNumber, string resourceName, System.Type assetType)
    {
        // The build flag decides the source on every call, and the loader gets the bundle number
        // as given.
        if (GameConfig.Build.UseAssetBundle)
            return GetAssetBundleLoader().Load(bundleType, bundleNumber, resourceName, assetType);
        return Resources.Load(GetResourcePath(bundleType, bundleNumber, resourceName), assetType);
    }

    static AsyncOperation LoadAsync(E_BUNDLE_TYPE bundleType, int bundleNumber, string resourceName, System.Type assetType)
    {
        // Uses the same source choice as Load, but answers the pending operation instead of the
        // asset.
        if (GameConfig.Build.UseAssetBundle)
            return GetAssetBundleLoader().LoadAsync(bundleType, bundleNumber, resourceName, assetType);
        return Resources.LoadAsync(GetResourcePath(bundleType, bundleNumber, resourceName), assetType);
    }

    // ----- textures

    static Texture GetTexture(E_BUNDLE_TYPE bundleType, int bundleNumber, string resourceName)
    {
        // The path doubles as the cache key, so textures with the same path are loaded once.
        string key = GetResourcePath(bundleType, bundleNumber, resourceName);
        Texture texture;
        // A cached texture that Unity has since destroyed compares equal to null, so it is loaded
        // again.
        if (!textures.TryGetValue(key, out texture) || texture == null)
        {
            texture = Load(bundleType, bundleNumber, resourceName, typeof(Texture)) as Texture;
            // A failed load isn't cached: the caller gets null and the next call tries again.
            if (texture != null)
                textures[key] = texture;
        }
        return texture;
    }

    public static Texture GetItemIconTextureByName(string name)
    {
        // Item icons always come from bundle 0 of GUITexItem under Item/.
        return GetTexture(E_BUNDLE_TYPE.GUITexItem, 0, "Item/" + name);
    }

    public static Texture GetStuffIconTextureById(int stuffRefID)
    {
        // Stuff and tickets share the item icons, found by the blueprint row's Name.
        return GetItemIconTextureByName(BlueprintStorage.Instance.Tables.Stuff[stuffRefID].Name);
    }

    public static Texture GetTicketIconTextureById(int ticketRefID)
    {
        return GetTicketIconTextureByTicketRef(BlueprintStorage.Instance.Tables.Ticket[ticketRefID]);
    }

    public static Texture GetTicketIconTextureByTicketRef(Ticket ticketRef)
    {
        return GetItemIconTextureByName(ticketRef.Name);
    }

    public static Texture GetSpecialtyTextureById(int specialtyRefID)
    {
        // Specialties use the field deco icons, named by their Exterior.
        Specialty specialty = BlueprintStorage.Instance.Tables.Specialty[specialtyRefID];
        return GetFieldDecoIconTextureByName(specialty.BundleNumber, specialty.Exterior);
    }

    public static Texture GetEquipmentIconTextureById(int equipmentRefID)
    {
        Equipment equipment = BlueprintStorage.Instance.Tables.Equipment[equipmentRefID];
        return GetEquipmentIconTextureByName(equipment.BundleNumber, equipment.Name);
    }

    public static Texture GetEquipmentIconTextureByName(int bundleNumber, string name)
    {
        // Character parts and placed objects keep their icons under Icons/ in their own numbered
        // bundles.
        return GetTexture(E_BUNDLE_TYPE.CharacterEquipment, bundleNumber, "Icons/" + name);
    }

    public static Texture GetHairTexture(int bundleNumber, string name)
    {
        return GetTexture(E_BUNDLE_TYPE.CharacterHairParts, bundleNumber, "Icons/" + name);
    }

    public static Texture GetFaceTexture(int bundleNumber, string name)
    {
        return GetTexture(E_BUNDLE_TYPE.CharacterFaceParts, bundleNumber, "Icons/" + name);
    }

    public static Texture GetFurnitureIconTextureById(int furnitureRefID)
    {
        Furniture furniture = BlueprintStorage.Instance.Tables.Furniture[furnitureRefID];
        return GetFurnitureIconTextureByName(furniture.BundleNumber, furniture.Name);
    }

    public static Texture GetFurnitureIconTextureByName(int bundleNumber, string name)
    {
        return GetTexture(E_BUNDLE_TYPE.Furniture, bundleNumber, "Icons/" + name);
    }

    public static Texture GetFieldDecoIconTextureById(int artifactRefID)
    {
        // Artifacts also resolve to field deco icons by Exterior.
        Artifact artifact = BlueprintStorage.Instance.Tables.Artifact[artifactRefID];
        return GetFieldDecoIconTextureByName(artifact.BundleNumber, artifact.Exterior);
    }

    public static Texture GetFieldDecoIconTextureByName(int bundleNumber, string name)
    {
        return GetTexture(E_BUNDLE_TYPE.FieldDeco, bundleNumber, "Icons/" + name);
    }

    public static Texture GetBuildingExteriorIconTextureByName(int bundleNumber, string name)
    {
        return GetTexture(E_BUNDLE_TYPE.BuildingExterior, bundleNumber, "Icons/" + name);
    }

    public static Texture GetPropIconTextureByName(int bundleNumber, string name)
    {
        return GetTexture(E_BUNDLE_TYPE.Prop, bundleNumber, "Icons/" + name);
    }

    public static Texture GetFactoryIconTextureByName(int bundleNumber, string name)
    {
        return GetTexture(E_BUNDLE_TYPE.Factory, bundleNumber, "Icons/" + name);
    }

    public static Texture GetMiscTexture(string name)
    {
        // Misc pictures are the only GUITex ones taken from bundle -1, the built-in package.
        return GetTexture(E_BUNDLE_TYPE.GUITex, -1, "Misc/" + name);
    }

    public static Texture GetNpcIconTexture(string name)
    {
        // The GUITex getters below all read bundle 0, each under its own subfolder.
        return GetTexture(E_BUNDLE_TYPE.GUITex, 0, "Npc/" + name);
    }

    public static Texture GetDwellerIconTexture(string name)
    {
        return GetTexture(E_BUNDLE_TYPE.GUITex, 0, "Dweller/" + name);
    }

    public static Texture Get3DCharacterBGTexture(string name)
    {
        return GetTexture(E_BUNDLE_TYPE.GUITex, 0, "3DCharacterBG/" + name);
    }

    public static Texture GetFishIconTexture(string name)
    {
        return GetTexture(E_BUNDLE_TYPE.GUITex, 0, "Fish/" + name);
    }

    public static Texture GetBingoIconTexture(string name)
    {
        return GetTexture(E_BUNDLE_TYPE.GUITex, 0, "Bingo/" + name);
    }

    public static Texture GetAchievementTexture(string name)
    {
        return GetTexture(E_BUNDLE_TYPE.GUITex, 0, "Achievement/" + name);
    }

    public static Texture GetActionButtonTexture(string name)
    {
        return GetTexture(E_BUNDLE_TYPE.GUITex, 0, "ActionButton/" + name);
    }

    public static Texture GetQuestInfoTexture(string name)
    {
        return GetTexture(E_BUNDLE_TYPE.GUITex, 0, "QuestInfo/" + name);
    }

    public static Texture GetPropStoreThemeTexture(string name)
    {
        // Fullscreen pictures use the GUITexFullscreen bundle type, and FAQ pictures also take a
        // bundle number.
        return GetTexture(E_BUNDLE_TYPE.GUITexFullscreen, 0, "PropStoreTheme/" + name);
    }

    public static Texture GetFAQTexture(int bundleNumber, string name)
    {
        return GetTexture(E_BUNDLE_TYPE.GUITexFullscreen, bundleNumber, "FAQ/" + name);
    }

    public static Texture GetEventTicketTexture(string name, int bundleNumber)
    {
        // Unlike the other getters, this one takes name before bundleNumber.
        return GetTexture(E_BUNDLE_TYPE.GUITex, bundleNumber, "EventTicket/" + name);
    }

    /// <summary>
    /// A random loading tip picture; only tip 0 until the full assets are loaded.
    /// </summary>
    public static Texture GetLoadingTipTexture(out int tipIndex)
    {
        // Random.Range with ints excludes the top value, so tips run 0 to 9 once the full assets
        // are in.
        tipIndex = IsFullAssetsLoaded() ? Random.Range(0, LoadingTipCount) : 0;
        // Tip 0 reads bundle -1 and the rest read bundle 0: tip 4 loads LoadingTip/Tip_4 from
        // bundle 0.
        return GetTexture(E_BUNDLE_TYPE.GUITexFullscreen, tipIndex == 0 ? -1 : 0, "LoadingTip/Tip_" + tipIndex);
    }

    public static UIAtlas GetUIAtlas(string atlasName)
    {
        // Atlases are stored as prefabs, and this answers null when the prefab is missing or has
        // no UIAtlas.
        GameObject prefab = LoadPrefab(E_BUNDLE_TYPE.GUITex, 0, "Atlases/" + atlasName);
        return prefab != null ? prefab.GetComponent<UIAtlas>() : null;
    }

    // ----- prefabs

    public static GameObject LoadPrefab(E_BUNDLE_TYPE bundleType, int bundleNumber, string resourceName)
    {
        // There is no cache here, so each call loads again. An asset that is not a GameObject
        // becomes null through as.
        return Load(bundleType, bundleNumber, resourceName, typeof(GameObject)) as GameObject;
    }

    public static GameObject SpawnPrefab(E_BUNDLE_TYPE bundleType, string resourceName)
    {
        // The short overloads default to bundle 0 and no parent.
        return SpawnPrefab(bundleType, 0, resourceName, null);
    }

    public static GameObject SpawnPrefab(E_BUNDLE_TYPE bundleType, string resourceName, Transform parent)
    {
        return SpawnPrefab(bundleType, 0, resourceName, parent);
    }

    public static GameObject SpawnPrefab(E_BUNDLE_TYPE bundleType, int bundleNumber, string resourceName)
    {
        return SpawnPrefab(bundleType, bundleNumber, resourceName, null);
    }

    /// <summary>
    /// A new copy of the prefab under the parent, keeping the prefab's local placement; null when
    /// the prefab is missing.
    /// </summary>
    public static GameObject SpawnPrefab(E_BUNDLE_TYPE bundleType, int bundleNumber, string resourceName, Transform parent)
    {
        GameObject prefab = LoadPrefab(bundleType, bundleNumber, resourceName);
        return prefab != null ? Spawn(prefab, parent) : null;
    }

    static GameObject Spawn(GameObject prefab, Transform parent)
    {
        GameObject go = Object.Instantiate(prefab);
        // Instantiate names the copy with a (Clone) suffix, and this resets it to the prefab's
        // name.
        go.name = prefab.name;
        // Passing false keeps the prefab's local position, rotation and scale under the new
        // parent. With no parent, the copy stays at the scene root.
        if (parent != null)
            go.transform.SetParent(parent, false);
        return go;
    }

    /// <summary>
    /// Field decos, interiors and animals each load from their own bundle type, while sites and
    /// wild objects both load from World.
    /// </summary>
    public static GameObject CreateFieldDeco(int bundleNumber, int variant, string resourceName, Transform parent)
    {
        return SpawnPrefab(E_BUNDLE_TYPE.FieldDeco, bundleNumber, resourceName, parent);
    }

    public static void DestroyFieldDeco(int variant, GameObject go)
    {
        // Object.Destroy removes the object at the end of the current frame.
        Object.Destroy(go);
    }

    public static GameObject CreateInterior(int bundleNumber, int variant, string resourceName, Transform parent)
    {
        return SpawnPrefab(E_BUNDLE_TYPE.Interior, bundleNumber, resourceName, parent);
    }

    public static GameObject CreateSite(int bundleNumber, string resourceName, Transform parent)
    {
        return SpawnPrefab(E_BUNDLE_TYPE.World, bundleNumber, resourceName, parent);
    }

    public static GameObject CreateAnimal(int bundleNumber, int variant, string resourceName, Transform parent)
    {
        return SpawnPrefab(E_BUNDLE_TYPE.Animal, bundleNumber, resourceName, parent);
    }

    public static GameObject CreateWildObject(int bundleNumber, string resourceName, Transform parent)
    {
        return SpawnPrefab(E_BUNDLE_TYPE.World, bundleNumber, resourceName, parent);
    }

    /// <summary>
    /// Loads the prefab through ResourceManager's async list and hands the new copy to the
    /// action; answers the id that cancels the load (0 when nothing was started).
    /// </summary>
    public static long CreateWildObjectAsync(int bundleNumber, string resourceName, Transform parent, GOAction<GameObject> action)
    {
        // The asynchronous form of CreateWildObject, also loading from World.
        AsyncOperation asyncOp = LoadAsync(E_BUNDLE_TYPE.World, bundleNumber, resourceName, typeof(GameObject));
        if (asyncOp == null)
            return 0;
        // When ResourceManager reports the load done, the asset is spawned under the parent
        // captured here and passed to action.Do.
        return ManagerBase<ResourceManager>.Instance.AddAsyncOperation(asyncOp, (id, asset) =>
        {
            action.Do(Spawn((GameObject)asset, parent));
        });
    }

    public static void DestroyWildObject(string resourceName, GameObject go)
    {
        // Destroyed at frame end, like field decos.
        Object.Destroy(go);
    }
}
