/*
 * Developer popup for the screen resolution mode, screen width, async loading and keep-alive
 * settings. OnUpdateView copies GameConfig.CurrentSetting into fields and initial toggle states,
 * and the toggle callbacks update those fields. OnClickSave writes each field both to local player
 * data and to CurrentSetting, then returns the UI to the basic state. Close leaves both untouched.
 */
using UnityEngine;

public class DeveloperSettingWidget : PopupBaseType1
{
	private int screenResMode;
	private int screenWidth;
	private bool loadAsync;
	private bool keepAlive;

	protected override void Start()
	{
		base.Start();
		
		// Setup Slide View
		SetupViewTransform(transform.Find("View"));
	}
	
	protected override void OnUpdateView()
	{
		viewTransform.Find("Setting/ResMode/Res").GetComponent<UILabel>().text = Screen.width.ToString() + "x" + Screen.height.ToString();
		screenResMode = GameConfig.CurrentSetting.ScreenResMode;
		// The toggle under the grid child named by the mode number starts selected; startsActive
		// only sets the initial state.
		viewTransform.Find("Setting/ResMode/Grid/" + screenResMode + "/Box").GetComponent<UIToggle>().startsActive = true;
		
		// Mode 2 shows the stored width; other modes show the current screen width.
		if (screenResMode == 2)
		{
			viewTransform.Find("Setting/ResMode/Input").GetComponent<UIInput>().Set(GameConfig.CurrentSetting.ScreenWidth.ToString());
			screenWidth = GameConfig.CurrentSetting.ScreenWidth;
		}
		else
		{
			viewTransform.Find("Setting/ResMode/Input").GetComponent<UIInput>().Set(Screen.width.ToString());
			screenWidth = Screen.width;
		}

		loadAsync = GameConfig.CurrentSetting.AsyncLoading;
		viewTransform.Find("Setting/LoadAsync/Grid/1/Box").GetComponent<UIToggle>().startsActive = loadAsync;

		keepAlive = GameConfig.CurrentSetting.KeepAlive;
		viewTransform.Find("Setting/KeepAlive/Grid/1/Box").GetComponent<UIToggle>().startsActive = keepAlive;
	}

	public void OnClickClose()
	{
		if (!IsExpanded())
		{
			return;
		}

		ManagerBase<UIManager>.Instance.ChangeToBasicState();
	}
	
	public void OnClickSave()
	{
		// int.Parse throws on non-numeric input, which stops the save before any setting is
		// written.
		screenWidth = int.Parse(viewTransform.Find("Setting/ResMode/Input").GetComponent<UIInput>().value);
		
		ManagerBase<DataManager>.Instance.GetLocal().SetData(PlayerLocalData.Key.Setting_ScreenResolutionMode, screenResMode);
		GameConfig.CurrentSetting.ScreenResMode = screenResMode;
		ManagerBase<DataManager>.Instance.GetLocal().SetData(PlayerLocalData.Key.Setting_ScreenWidth, screenWidth);
		GameConfig.CurrentSetting.ScreenWidth = screenWidth;

		ManagerBase<DataManager>.Instance.GetLocal().SetData(PlayerLocalData.Key.Setting_AsyncLoading, loadAsync);
		GameConfig.CurrentSetting.AsyncLoading = loadAsync;

		ManagerBase<DataManager>.Instance.GetLocal().SetData(PlayerLocalData.Key.Setting_KeepAlive, keepAlive);
		GameConfig.CurrentSetting.KeepAlive = keepAlive;
		
		ManagerBase<UIManager>.Instance.ChangeToBasicState();
	}

	private void OnNavigateBack()
	{
		OnClickClose();
	}
	
	public void OnClickResolutionMode(string index)
	{
		if (!IsExpanded())
		{
			return;
		}

		// Only the toggle that turned on records its index; the ones turned off in the same group
		// are ignored.
		if (UIToggle.current.value)
		{
			screenResMode = int.Parse(index);
		}
	}
	
	public void OnClickLoadAsync()
	{
		if (!IsExpanded())
		{
			return;
		}

		loadAsync = UIToggle.current.value;
	}
	
	public void OnClickKeepAlive()
	{
		if (!IsExpanded())
		{
			return;
		}

		keepAlive = UIToggle.current.value;
	}
}
