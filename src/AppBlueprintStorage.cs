using System;

/// <summary>
/// The design data that ships inside the app (Resources "AppBlueprint/Tables"), read before any
/// download, with the system strings shown before the downloaded tables are there
/// ("AppBlueprint/SystemString": key, text).
/// </summary>
public class AppBlueprintStorage : MetaDataManager
{
    static AppBlueprintStorage instance;

    public static AppBlueprintStorage Instance
    {
        get
        {
            if (instance == null)
                instance = new AppBlueprintStorage();
            return instance;
        }
    }

    AppBlueprintStorage() : base("AppBlueprint/Tables")
    {
    }

    public string GetSystemString(string key)
    {
        return GetLocalizedTextValue("AppBlueprint/SystemString", key);
    }
}
