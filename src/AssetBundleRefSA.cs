using System.Collections;

/// <summary>
/// A bundle that comes with the app in the streaming assets, stored so that it opens where it
/// lies: it needs neither a download nor the cache.
/// </summary>
public class AssetBundleRefSA : AssetBundleRef
{
	public AssetBundleRefSA(AssetBundleUrl url, string dir, string name, UnityEngine.Hash128 hash, uint crc, long size)
		: base(url, dir, name, hash, crc, size)
	{
	}

	public override bool IsCaching
	{
		get { return true; }
	}

	public override IEnumerator Load(Core.Action<string, float> progress)
	{
		Result = SystemResult.Success;
		progress(name, 0f);
		Open(LocalPath(Location));
		progress(name, 1f);
		yield break;
	}
}
