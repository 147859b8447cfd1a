/*
 * Shows a helper's profile picture above a target object, with badges for help that is done or in
 * progress. SetData stores the helper, puts in a blank picture and starts a thumbnail download
 * that replaces it when a texture arrives. LateUpdate then keeps the object on the target while
 * its outdoor flag matches the game's current mode, and hides the DRT child otherwise. A click
 * opens that helper's avatar info.
 */
using UnityEngine;

/// <summary>
/// 인테리어에서 쓰이는 알럿의 프로필 컨트롤
/// </summary>
public class UIPropProfile : TouchableFX
{
	public MeshRenderer profile;

    private long helperID = 0;
    private Transform target;
    private bool isOutdoor;
    private Transform drt;

    void Awake()
    {
        // SetData and UpdatePosition both rely on this child having been found here.
        drt = transform.Find("DRT");
    }

    /// <summary>
    /// non-offset 알럿 띄우기
    /// </summary>
    public void SetData(long helperID, Transform target, bool isOutdoor = true, bool isWait = false, bool isDoing = false)
	{
        // Zero height and width leave the badge block at its parent's origin.
        SetData(helperID, target, 0.0f, isOutdoor, 0.0f, isWait, isDoing);
    }

    /// <summary>
    /// offset 적용 알럿 띄우기
    /// </summary>
    public void SetData(long helperID, Transform target, float height, bool isOutdoor = true, float width = 0.0f, bool isWait = false, bool isDoing = false)
    {
        this.helperID = helperID;
        this.target = target;
        this.isOutdoor = isOutdoor;
        // The blank texture goes in first, so no earlier picture shows while the download runs or
        // when it returns null.
        profile.material.SetTexture("_SecondaryTex", ResourceHelper.GetMiscTexture("BlankProfile"));

        // 프로필 이미지 가져오기
        GameManager.Tools.DownloadProfileThumbnail(
            helperID,
            GOAction<Texture2D>.New(profile.gameObject)
            .OnLive(a =>
            {
                if (a != null)
                    profile.transform.GetComponent<MeshRenderer>().material.SetTexture("_SecondaryTex", a);
            })
        );

        // Offset example: height 1.5 and width 0 place DRT at (0, 1.5, 0) locally.
        drt.localPosition = new Vector3(width, height, 0.0f);
        Transform completed = drt.Find("m/mm_Done"); //도움완료 로고
        Transform progress = drt.Find("m/mm_Ing"); //도움진행중 로고        
        completed.gameObject.SetActive(isWait);
        progress.gameObject.SetActive(isDoing);        
    }

    private void LateUpdate()
    {
        UpdatePosition();
    }

    public override void OnClick()
    {
        ManagerBase<UIManager>.Instance.ShowAvatarInfo(helperID);
    }

    void UpdatePosition()
    {
        // A profile made for outdoors shows only in outdoor mode, and an indoor one only indoors;
        // the activeSelf checks avoid calling SetActive every frame.
        if (isOutdoor == ManagerBase<DataManager>.Instance.IsOutdoor())
        {
            if (drt.gameObject.activeSelf == false)
                drt.gameObject.SetActive(true);

            if (target != null)
            {
                Vector3 pos = target.position;
                // The target's world position is written as this object's local position.
                transform.localPosition = pos;
            }
        }
        else
        {
            if(drt.gameObject.activeSelf == true)
                drt.gameObject.SetActive(false);
        }
    }
}
