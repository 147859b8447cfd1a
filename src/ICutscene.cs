using System.Collections;

/// <summary>
/// A scripted scene (a tutorial step): Prepare sets the stage, Play runs it to its end.
/// </summary>
public interface ICutscene
{
	IEnumerator Prepare();

	IEnumerator Play();
}
