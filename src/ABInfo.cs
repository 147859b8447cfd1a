using UnityEngine;

//manifest 파일에는 해당 값 들만 있음.
[System.Serializable]
public struct AssetBundleInfo
{
    /// <summary>
    /// The name is the key that tells bundles apart.
    /// </summary>
    public string assetBundleName;  //이름으로 구별
    public string hash;
    /// <summary>
    /// Compared with the remote CRC to detect a newly prepared bundle.
    /// </summary>
    public uint crc;                //원격과 대조하여 새로 준비된 에셋인지 구별
    public long size;

	public int dependencyCount;		// for ABToolExecutor to check its compile done safely (for a bundle, no dependency-bundle included in the same manifest)

	/// <summary>
	/// The ota fields hold the same hash, crc and size data for the over-the-air copy.
	/// </summary>
	public string otaHash;
	public uint otaCrc;
	public long otaSize;
}

/// <summary>
/// How asset bundles are packaged into a build.
/// </summary>
public enum AssetBundleBuildType
{
	None,
	BuiltIn,
	BuiltIn_Full,
	Full,
}
