using System.Collections;
using System.IO;
using System.IO.Compression;

/// <summary>
/// A bundle in the app's expansion file (OBB), a zip archive addressed as
/// "jar:file://{obb}!/assets/{Path}/{name}{extension}". It is on the device, so it needs no
/// download; its entries are unpacked into the cache on first use and opened from there.
/// </summary>
public class AssetBundleRefObb : AssetBundleRef
{
	private const string JarPrefix = "jar:file://";

	public AssetBundleRefObb(AssetBundleUrl url, string dir, string name, UnityEngine.Hash128 hash, uint crc, long size)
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
		if (Directory.Exists(CachePath) || Store(Unpack))
		{
			Open(CachePath);
		}
		progress(name, 1f);
		yield break;
	}

	/// <summary>
	/// Writes the archive's entries under the bundle's folder to the given folder.
	/// </summary>
	private void Unpack(string to)
	{
		string location = Location;
		int split = location.IndexOf("!/");
		string obb = location.Substring(JarPrefix.Length, split - JarPrefix.Length);
		string folder = location.Substring(split + 2) + "/";

		Directory.CreateDirectory(to);
		using (ZipArchive archive = ZipFile.OpenRead(obb))
		{
			foreach (ZipArchiveEntry entry in archive.Entries)
			{
				if (entry.FullName.StartsWith(folder) && entry.Name.Length > 0)
				{
					string target = Path.Combine(to, entry.FullName.Substring(folder.Length));
					Directory.CreateDirectory(Path.GetDirectoryName(target));
					entry.ExtractToFile(target);
				}
			}
		}
	}
}
