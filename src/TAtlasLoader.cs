/*
 * Loads a UIAtlas prefab by name from the GUITex bundle's Atlases folder and assigns it to the
 * UISprite on the same object. This runs on Awake, in the editor too, and from the "Load Atlas"
 * context menu.
 */
using UnityEngine;
 
[ExecuteInEditMode]
public class TAtlasLoader : MonoBehaviour
{
    public string atlasName;

    void Awake()
    {
        Load();
    }

    [ContextMenu("Load Atlas")]
    void Load()
    {
        if (string.IsNullOrEmpty(atlasName))
            return;

        UISprite sprite = this.GetComponent<UISprite>();
        if (sprite != null)
        {
            // The atlas comes from the UIAtlas component of the loaded prefab.
            GameObject obj = ResourceHelper.LoadPrefab(E_BUNDLE_TYPE.GUITex, 0, "Atlases/" + atlasName);
            sprite.atlas = obj.GetComponent<UIAtlas>();
        }
        else
            DCon.LogWarning("UISprite component not found");
    }
}
