/*
 * Each public SceneN coroutine follows the same pattern. Enter dresses both figures and brings
 * them in. Alternating LTalk and RTalk steps each wait until their line is read, with an
 * occasional figure effect fired just before a line, and Leave clears the stage. All calls go to
 * the DownloadScreen on the same object, found once through the Screen property. Steps are nested
 * by yielding their enumerators, so they must run inside a Unity coroutine for the waits to chain.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// The little plays the two figures of the download screen act while the assets download. Each
/// scene stands alone (the screen plays them in a shuffled order, over and over): the figures come
/// in, talk in turn, and leave. A line is "Download_Talk{scene}_{line}" in the UI strings and stays
/// up until it is read (DownloadScreen.LDialogIsRead). The first scene played puts up the
/// screen's background.
/// </summary>
public class DownloadScreenplay : MonoBehaviour
{
	// How long the figures take to come in and to leave (DownloadScreen.AppearFigures).
	private const float FigureMoveTime = 1.5f;

	/// <summary>
	/// Null until Screen is first read.
	/// </summary>
	private DownloadScreen screen;

	/// <summary>
	/// Fetched on first use and cached. GetComponent needs the DownloadScreen to sit on this same
	/// GameObject.
	/// </summary>
	private DownloadScreen Screen
	{
		get
		{
			if (screen == null)
			{
				screen = GetComponent<DownloadScreen>();
			}
			return screen;
		}
	}

	/// <summary>
	/// Each step finishes before the next starts, e.g. Download_Talk1_2 appears only after
	/// Download_Talk1_1 is read.
	/// </summary>
	public IEnumerator Scene1()
	{
		yield return Enter(1, FigurePoses.Wave, FigureFaces.Smile, FigurePoses.Wave, FigureFaces.Joy);
		yield return LTalk("Download_Talk1_1", FigurePoses.Wave, FigureFaces.Smile);
		yield return RTalk("Download_Talk1_2", FigurePoses.Idle, FigureFaces.Joy);
		yield return LTalk("Download_Talk1_3", FigurePoses.Point, FigureFaces.Normal);
		yield return Leave();
	}

	public IEnumerator Scene2()
	{
		yield return Enter(2, FigurePoses.Idle, FigureFaces.Normal, FigurePoses.Think, FigureFaces.Normal);
		yield return RTalk("Download_Talk2_1", FigurePoses.Think, FigureFaces.Normal);
		yield return LTalk("Download_Talk2_2", FigurePoses.Point, FigureFaces.Smile);
		// Effects fire without waiting, just before the line they go with.
		Screen.RFigureFX(FigureFXs.Emphasize);
		yield return RTalk("Download_Talk2_3", FigurePoses.Cheer, FigureFaces.Joy);
		yield return Leave();
	}

	public IEnumerator Scene3()
	{
		yield return Enter(3, FigurePoses.Idle, FigureFaces.Smile, FigurePoses.Idle, FigureFaces.Normal);
		yield return LTalk("Download_Talk3_1", FigurePoses.Point, FigureFaces.Smile);
		Screen.RFigureFX(FigureFXs.Sweat);
		yield return RTalk("Download_Talk3_2", FigurePoses.Think, FigureFaces.Surprise);
		yield return LTalk("Download_Talk3_3", FigurePoses.Cheer, FigureFaces.Joy);
		yield return Leave();
	}

	public IEnumerator Scene4()
	{
		yield return Enter(4, FigurePoses.Think, FigureFaces.Sad, FigurePoses.Idle, FigureFaces.Normal);
		Screen.LFigureFX(FigureFXs.Sigh);
		yield return LTalk("Download_Talk4_1", FigurePoses.Think, FigureFaces.Sad);
		yield return RTalk("Download_Talk4_2", FigurePoses.Point, FigureFaces.Smile);
		yield return LTalk("Download_Talk4_3", FigurePoses.Wave, FigureFaces.Joy);
		yield return Leave();
	}

	public IEnumerator Scene5()
	{
		yield return Enter(5, FigurePoses.Idle, FigureFaces.Normal, FigurePoses.Wave, FigureFaces.Smile);
		yield return RTalk("Download_Talk5_1", FigurePoses.Wave, FigureFaces.Smile);
		Screen.LFigureFX(FigureFXs.Emphasize);
		yield return LTalk("Download_Talk5_2", FigurePoses.Idle, FigureFaces.Surprise);
		yield return RTalk("Download_Talk5_3", FigurePoses.Point, FigureFaces.Joy);
		yield return Leave();
	}

	public IEnumerator Scene6()
	{
		yield return Enter(6, FigurePoses.Cheer, FigureFaces.Joy, FigurePoses.Idle, FigureFaces.Surprise);
		yield return LTalk("Download_Talk6_1", FigurePoses.Cheer, FigureFaces.Joy);
		Screen.RFigureFX(FigureFXs.Sweat);
		yield return RTalk("Download_Talk6_2", FigurePoses.Think, FigureFaces.Surprise);
		yield return LTalk("Download_Talk6_3", FigurePoses.Point, FigureFaces.Smile);
		yield return RTalk("Download_Talk6_4", FigurePoses.Cheer, FigureFaces.Joy);
		yield return Leave();
	}

	public IEnumerator Scene7()
	{
		yield return Enter(7, FigurePoses.Idle, FigureFaces.Smile, FigurePoses.Idle, FigureFaces.Smile);
		yield return RTalk("Download_Talk7_1", FigurePoses.Think, FigureFaces.Normal);
		yield return LTalk("Download_Talk7_2", FigurePoses.Point, FigureFaces.Smile);
		Screen.RFigureFX(FigureFXs.Sigh);
		yield return RTalk("Download_Talk7_3", FigurePoses.Idle, FigureFaces.Sad);
		yield return LTalk("Download_Talk7_4", FigurePoses.Wave, FigureFaces.Joy);
		yield return Leave();
	}

	/// <summary>
	/// Dresses both figures, brings them in and opens both speech bubbles.
	/// </summary>
	private IEnumerator Enter(int scene, FigurePoses lPose, FigureFaces lFace, FigurePoses rPose, FigureFaces rFace)
	{
		// Fades in only while the background is not yet opaque. If Scene3 plays first,
		// "DownloadBG3" stays behind every later scene.
		if (!Screen.IsOpaqueBackground())
		{
			Screen.FadeInBackground("DownloadBG" + scene);
		}
		Screen.LFigureSet(lPose, lFace);
		Screen.RFigureSet(rPose, rFace);
		Screen.AppearFigures();
		// The bubbles open only after the figures have finished moving in.
		yield return new WaitForSeconds(FigureMoveTime);
		Screen.LDialogAppear();
		Screen.RDialogAppear();
	}

	private IEnumerator LTalk(string stringID, FigurePoses pose, FigureFaces face)
	{
		// The mouth stays open for as long as the line is up and closes once it is read. Pose and
		// face stay as passed.
		Screen.LFigureChange(pose, face, FigureMouths.Open);
		Screen.LFigureTalk(stringID);
		// Polls once per frame; a line never marked as read holds the scene here.
		while (!Screen.LDialogIsRead())
		{
			yield return null;
		}
		Screen.LFigureChange(pose, face, FigureMouths.Close);
	}

	private IEnumerator RTalk(string stringID, FigurePoses pose, FigureFaces face)
	{
		// Mirror of LTalk for the right figure and its bubble.
		Screen.RFigureChange(pose, face, FigureMouths.Open);
		Screen.RFigureTalk(stringID);
		while (!Screen.RDialogIsRead())
		{
			yield return null;
		}
		Screen.RFigureChange(pose, face, FigureMouths.Close);
	}

	private IEnumerator Leave()
	{
		Screen.DisappearAll();
		// Waits the full move time so the next scene's Enter starts on an empty stage.
		yield return new WaitForSeconds(FigureMoveTime);
	}
}
