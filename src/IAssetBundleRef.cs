using System.Collections;
using UnityEngine;

/// <summary>
/// One asset bundle named in the meta file. Load fetches it where it needs fetching and opens it,
/// reporting the bundle's name and its progress from 0 to 1; Result then tells how that went.
/// </summary>
public interface IAssetBundleRef
{
	/// <summary>
	/// The bytes a download of the bundle takes.
	/// </summary>
	long Size { get; }

	/// <summary>
	/// True when the bundle needs no download: it is in the download cache or on the device.
	/// </summary>
	bool IsCaching { get; }

	/// <summary>
	/// True while the bundle is open.
	/// </summary>
	bool IsDone { get; }

	AssetBundle AssetBundle { get; }

	SystemResult Result { get; }

	IEnumerator Load(Core.Action<string, float> progress);

	void Unload(bool unloadAllLoadedObjects);
}
