/// <summary>
/// Short way to the CutsceneManager for cutscene scripts.
/// </summary>
public static class CutsceneMgr
{
	public static QuavaRix.Blueprint.Tutorial GetTutorialRef(ICutscene cutscene)
	{
		return ManagerBase<CutsceneManager>.Instance.GetTutorialRef(cutscene);
	}
}
