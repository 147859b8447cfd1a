using System.Collections.Generic;

/// <summary>
/// One block of the entry meta file: the addresses of the entry server, the asset bundles and the
/// sign-in hub for this client's revision.
/// </summary>
public class EntryMetaInfo
{
	public string EntryUrl;
	public string AssetUrl;
	public string CylarixHubUrl;
	public string CylarixHubStatUrl;

	/// <summary>
	/// A key missing from the block leaves its address empty.
	/// </summary>
	public static EntryMetaInfo FromJson(Dictionary<string, object> json)
	{
		return new EntryMetaInfo
		{
			EntryUrl			= GetString(json, "EntryUrl"),
			AssetUrl			= GetString(json, "AssetUrl"),
			CylarixHubUrl		= GetString(json, "CylarixHubUrl"),
			CylarixHubStatUrl	= GetString(json, "CylarixHubStatUrl"),
		};
	}

	private static string GetString(Dictionary<string, object> json, string key)
	{
		object value;
		return json.TryGetValue(key, out value) && value != null ? value.ToString() : string.Empty;
	}
}
