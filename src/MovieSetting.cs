using QuavaRix.Blueprint;
using UnityEngine;

/// <summary>
/// One step of a movie (MovieController): what to do, to which NPC (its ref ID, 0 for none),
/// where (x and z are the logic position), and the step's value (a talk ID, a number, a ref ID ...
/// as the action reads it), emotion and face.
/// </summary>
[System.Serializable]
public class MovieSetting
{
	public E_MOVIE_ACTION action;
	public int npcRefID;
	public Vector3 position;
	public string value;
	public string emotion;
	public FacialExpressions face;
}
