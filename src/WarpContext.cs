/// <summary>
/// Where a warp started: the scene and the player's place in it, so the player can be brought back
/// (AuthCtxWarpBack) or put back near the start when the warp ends in the same place.
/// SceneHelper.GetCurrentWarpContext makes one for the current scene.
/// </summary>
public class WarpContext
{
	public WorldSceneData preScene;
	public AgentLocation prePos;
}
