using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Downloads pictures over HTTP and hands them to the caller's action, null on failure. A picture
/// with a key is kept in the storage and served from there the next time; one without a key is
/// kept by its URL when the caller asks for the cache.
/// </summary>
public class ImageDownloader : MonoBehaviour
{
	public ImageStorage storage;

	private readonly Dictionary<string, Texture2D> byUrl = new Dictionary<string, Texture2D>();
	private readonly List<GOAction<Texture2D>> pending = new List<GOAction<Texture2D>>();

	public static ImageDownloader Create(GameObject go, ImageStorage storage)
	{
		ImageDownloader downloader = go.AddComponent<ImageDownloader>();
		downloader.storage = storage;
		return downloader;
	}

	public void Download(long key, string url, GOAction<Texture2D> action)
	{
		Texture2D cached = storage.Get(key);
		if (cached != null)
		{
			action.Do(cached);
			return;
		}
		StartCoroutine(Fetch(url, action, image => storage.Set(key, image)));
	}

	public void Download(string url, GOAction<Texture2D> action, bool useCache)
	{
		Texture2D cached;
		if (useCache && byUrl.TryGetValue(url, out cached))
		{
			action.Do(cached);
			return;
		}
		StartCoroutine(Fetch(url, action, image =>
		{
			if (useCache)
				byUrl[url] = image;
		}));
	}

	/// <summary>
	/// Drops the downloads asked for the given view, so a reused view does not get an old picture.
	/// </summary>
	public void Cancel(GameObject view)
	{
		pending.RemoveAll(action => action.Host == view);
	}

	public void UpdateCache(long key, Texture2D image)
	{
		storage.Set(key, image);
	}

	public void DeleteCache(long key)
	{
		storage.Delete(key);
	}

	private IEnumerator Fetch(string url, GOAction<Texture2D> action, Core.Action<Texture2D> keep)
	{
		pending.Add(action);
		UnityWebRequest www = UnityWebRequest.Get(url);
		yield return www.SendWebRequest();

		Texture2D image = null;
		if (!www.isNetworkError && www.responseCode == 200)
		{
			image = new Texture2D(2, 2);
			if (image.LoadImage(www.downloadHandler.data))
			{
				keep(image);
			}
			else
			{
				image = null;
			}
		}
		if (pending.Remove(action))
		{
			action.Do(image);
		}
	}
}
