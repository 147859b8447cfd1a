using System.Collections.Generic;

/// <summary>
/// The addresses the asset bundles can be fetched from: the entry server's asset servers, or the
/// app's own streaming assets. One is in use at a time; after a failed fetch the next one is
/// tried, round the list.
/// </summary>
public class AssetBundleUrl
{
	private readonly List<string> urls = new List<string>();
	private int current;

	public void SetAssetBundleUrls(List<string> addrs)
	{
		urls.Clear();
		urls.AddRange(addrs);
		current = 0;
	}

	/// <summary>
	/// The address in use, ending in '/' so that a file name can follow it; empty when none is set.
	/// </summary>
	public string GetUrl()
	{
		if (urls.Count == 0)
		{
			return string.Empty;
		}
		string url = urls[current];
		return url.EndsWith("/") ? url : url + "/";
	}

	public void SelectAlternativeUrl()
	{
		if (urls.Count > 0)
		{
			current = (current + 1) % urls.Count;
		}
	}
}
