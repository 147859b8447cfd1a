using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Sends the player's pictures to the image server: POST apiUrl/key puts a PNG there, DELETE
/// removes it. The query (e.g. "postfix=h") names the variant. The action gets whether the server
/// took it.
/// </summary>
public class ImageUploader : MonoBehaviour
{
	public string apiUrl;

	public void Upload(long key, Texture2D image, GOAction<bool> action, string query)
	{
		UnityWebRequest www = new UnityWebRequest(GetUrl(key, query));
		www.method = UnityWebRequest.kHttpVerbPOST;
		www.SetRequestHeader("Content-Type", "image/png");
		www.uploadHandler = new UploadHandlerRaw(image.EncodeToPNG());
		www.downloadHandler = new DownloadHandlerBuffer();
		StartCoroutine(Send(www, action));
	}

	public void Delete(long key, GOAction<bool> action, string query)
	{
		UnityWebRequest www = new UnityWebRequest(GetUrl(key, query));
		www.method = "DELETE";
		www.downloadHandler = new DownloadHandlerBuffer();
		StartCoroutine(Send(www, action));
	}

	private string GetUrl(long key, string query)
	{
		string url = string.Format("{0}/{1}", apiUrl, key);
		return string.IsNullOrEmpty(query) ? url : url + "?" + query;
	}

	private IEnumerator Send(UnityWebRequest www, GOAction<bool> action)
	{
		yield return www.SendWebRequest();

		bool okay = !www.isNetworkError && www.responseCode == 200;
		if (action != null)
		{
			action.Do(okay);
		}
	}
}
