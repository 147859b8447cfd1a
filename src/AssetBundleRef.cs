using System;
using System.Collections;
using System.IO;
using System.IO.Compression;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// A bundle on the asset server at "{url}{Path}/{name}{extension}", fetched once per hash into the
/// download cache and opened from there. The engine stand-in's bundle is a folder, so the server
/// gives it as a zip archive of that folder; a local address may name the folder itself. The crc
/// is the engine's checksum of its packed bundle, which a folder does not have, so it is not
/// checked.
/// </summary>
public class AssetBundleRef : IAssetBundleRef
{
	protected readonly AssetBundleUrl url;
	protected readonly string dir;
	protected readonly string name;
	protected readonly Hash128 hash;
	private readonly long size;

	public AssetBundleRef(AssetBundleUrl url, string dir, string name, Hash128 hash, uint crc, long size)
	{
		this.url = url;
		this.dir = dir;
		this.name = name;
		this.hash = hash;
		this.size = size;
	}

	public long Size
	{
		get { return size; }
	}

	public AssetBundle AssetBundle { get; private set; }

	public SystemResult Result { get; protected set; } = SystemResult.Success;

	public bool IsDone
	{
		get { return AssetBundle != null; }
	}

	public virtual bool IsCaching
	{
		get { return Directory.Exists(CachePath); }
	}

	/// <summary>
	/// The bundle's address under the url in use.
	/// </summary>
	protected string Location
	{
		get { return url.GetUrl() + dir + "/" + name + GameConfig.AssetBundle.AssetBundleExtension; }
	}

	/// <summary>
	/// The bundle's folder in the download cache, one per hash, so that a new version is fetched
	/// anew.
	/// </summary>
	protected string CachePath
	{
		get { return Path.Combine(Application.persistentDataPath, "AssetBundles", name, hash.ToString()); }
	}

	/// <summary>
	/// Tries DownloadRetryCount times in all, moving to the next address after each failure.
	/// </summary>
	public virtual IEnumerator Load(Core.Action<string, float> progress)
	{
		Result = SystemResult.Success;
		progress(name, 0f);
		int retry = GameConfig.AssetBundle.DownloadRetryCount;
		while (!IsCaching)
		{
			string location = Location;
			string folder = LocalPath(location);
			if (Directory.Exists(folder))
			{
				if (!Store(temp => CopyFolder(folder, temp)))
				{
					yield break;
				}
				break;
			}

			UnityWebRequest www = UnityWebRequest.Get(location);
			yield return www.SendWebRequest();
			if (!www.isNetworkError && www.responseCode < 400)
			{
				byte[] archive = www.downloadHandler.data;
				if (!Store(temp => ZipFile.ExtractToDirectory(new MemoryStream(archive), temp)))
				{
					yield break;
				}
				break;
			}

			LCon.LogWarning("GET error {0} [{1}]", location, www.error);
			if (--retry <= 0)
			{
				Result = new SystemResultWithMessage(www.responseCode == 404 ? SystemResultCode.AssetBundle_FileNotFound : SystemResultCode.AssetBundle_HttpFailed,
					string.Format("{0} {1}", location, www.error));
				yield break;
			}
			url.SelectAlternativeUrl();
			yield return new WaitForSeconds(GameConfig.AssetBundle.DownloadRetryDelay);
		}

		Open(CachePath);
		progress(name, 1f);
	}

	public void Unload(bool unloadAllLoadedObjects)
	{
		if (AssetBundle != null)
		{
			AssetBundle.Unload(unloadAllLoadedObjects);
		}
		AssetBundle = null;
	}

	protected void Open(string folder)
	{
		AssetBundle = AssetBundle.LoadFromFile(folder);
		if (AssetBundle == null)
		{
			Result = new SystemResultWithMessage(SystemResultCode.AssetBundle_Exception, "Cannot open " + folder);
		}
	}

	/// <summary>
	/// Puts the bundle into the cache in place of the versions kept before. It is written beside
	/// its cache folder first and moved there when whole, so a broken archive leaves no half bundle.
	/// </summary>
	protected bool Store(Core.Action<string> write)
	{
		string temp = CachePath + ".part";
		try
		{
			if (Directory.Exists(temp))
			{
				Directory.Delete(temp, true);
			}
			write(temp);
			foreach (string old in Directory.GetDirectories(Path.GetDirectoryName(CachePath)))
			{
				if (old != temp)
				{
					Directory.Delete(old, true);
				}
			}
			Directory.Move(temp, CachePath);
			return true;
		}
		catch (Exception e) when (e is IOException || e is InvalidDataException || e is UnauthorizedAccessException)
		{
			LCon.LogWarning("{0} : {1}", e.Message, name);
			Result = new SystemResultWithMessage(SystemResultCode.AssetBundle_Exception, e.Message);
			return false;
		}
	}

	/// <summary>
	/// The path that a file:// address or a plain path names.
	/// </summary>
	protected static string LocalPath(string location)
	{
		return location.StartsWith("file://") ? new Uri(location).LocalPath : location;
	}

	private static void CopyFolder(string from, string to)
	{
		Directory.CreateDirectory(to);
		foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
		{
			string target = Path.Combine(to, Path.GetRelativePath(from, file));
			Directory.CreateDirectory(Path.GetDirectoryName(target));
			File.Copy(file, target);
		}
	}
}
