using UnityEngine;

/// <summary>
/// The objects of the scene that runs now, as GameManager.Scene: the cameras, the sky and light,
/// the ground of the town and the groups that world objects are spawned under. A scene's view
/// holds one on its root "World" object with these links set; a scene without one gets a bare one.
/// </summary>
public class WorldScene : MonoBehaviour
{
	public Camera MainCamera;
	public Camera TownCamera;
	public CameraController CameraController;
	public EnvironmentController EnvironmentController;

	public GameObject Ground;
	public GameObject GroundDeco;
	public GameObject FXGroup;
	public GameObject WildGroup;
	public GameObject AnimalGroup;
	public GameObject FieldSlot;

	private GameObject movies;

	public static WorldScene FindOrCreate()
	{
		WorldScene scene = Object.FindObjectOfType(typeof(WorldScene)) as WorldScene;
		if (scene == null)
		{
			GameObject go = new GameObject("World");
			scene = go.AddComponent<WorldScene>();
			scene.EnvironmentController = go.AddComponent<EnvironmentController>();
		}
		return scene;
	}

	public Ground GetGround()
	{
		return Ground.GetComponent<Ground>();
	}

	public GroundDeco GetGroundDeco()
	{
		return GroundDeco.GetComponent<GroundDeco>();
	}

	/// <summary>
	/// For a scene that brings its own camera and sun, e.g. the avatar scene.
	/// </summary>
	public void InitWorldEnvironment(Camera camera, Light light)
	{
		MainCamera = camera;
		TownCamera = camera;
		EnvironmentController.sunLight = light;
	}

	/// <summary>
	/// Shows the outdoor world of the current town: the ground and the groups its objects are
	/// spawned under, made when the view has none.
	/// </summary>
	public void Rebuild()
	{
		FXGroup = EnsureGroup(FXGroup, "FXGroup");
		WildGroup = EnsureGroup(WildGroup, "WildGroup");
		AnimalGroup = EnsureGroup(AnimalGroup, "AnimalGroup");
		FieldSlot = EnsureGroup(FieldSlot, "FieldSlot");

		if (Ground != null)
		{
			Ground.SetActive(true);
		}
		if (GroundDeco != null)
		{
			GroundDeco.SetActive(true);
		}
	}

	/// <summary>
	/// A manager's coroutine runner is kept over scene loads, so its coroutines go on in the next
	/// scene.
	/// </summary>
	public void AttachRunner(GameObject runner)
	{
		Object.DontDestroyOnLoad(runner);
	}

	/// <summary>
	/// Movie sequences play under the scene's "Movies" object and end with the scene.
	/// </summary>
	public void AttachMovie(GameObject movie)
	{
		if (movies == null)
		{
			movies = new GameObject("Movies");
			movies.transform.parent = transform;
		}
		movie.transform.parent = movies.transform;
	}

	private GameObject EnsureGroup(GameObject group, string name)
	{
		if (group == null)
		{
			group = new GameObject(name);
			group.transform.parent = transform;
		}
		return group;
	}
}
