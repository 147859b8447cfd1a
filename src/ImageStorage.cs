using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A cache of downloaded pictures by key, kept for the session.
/// </summary>
public class ImageStorage : MonoBehaviour
{
	private readonly Dictionary<long, Texture2D> images = new Dictionary<long, Texture2D>();

	public Texture2D Get(long key)
	{
		Texture2D image;
		images.TryGetValue(key, out image);
		return image;
	}

	public void Set(long key, Texture2D image)
	{
		images[key] = image;
	}

	public void Delete(long key)
	{
		images.Remove(key);
	}
}
