/// <summary>
/// A bundle that comes with the app in the streaming assets packed for the download cache: like a
/// download it is put into the cache on first use (the folder copied, or its archive unpacked) and
/// opened from there, and it counts as downloadable until then.
/// </summary>
public class AssetBundleRefSAWWW : AssetBundleRef
{
	public AssetBundleRefSAWWW(AssetBundleUrl url, string dir, string name, UnityEngine.Hash128 hash, uint crc, long size)
		: base(url, dir, name, hash, crc, size)
	{
	}
}
