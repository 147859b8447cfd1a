/*
 * Shows a ranked player's 3D avatar in the UI and turns it when the player drags. It starts one
 * look view for the ranker, or one per index for the hall of fame, placed at the screen point of
 * footReference. Dragging rotates the "Equip" child of the ranker camera and, if enabled, of the
 * hall-of-fame camera stored for that index. The win and lose animations act on the hall-of-fame
 * index last set by ShowFameHallAppearence.
 */
using QuavaRix;
using QuavaRix.Blueprint;
using UnityEngine;



public class RankerLookView : MonoBehaviour
{
    public Transform footReference; // 아바타 중심 위치
    public CharacterAppearenceData avatarAppearence; // 아바타 외형
    public bool fameCameraDragEnable;// 카메라 드래그 허용
    /// <summary>
    /// Set only by ShowFameHallAppearence; OnDrag and both animations use it.
    /// </summary>
    private int fameHallCamIndex;
    
    public void ShowAppearence()
    {
        if(avatarAppearence!=null)
            ManagerBase<UIManager>.Instance.StartRankerLookView(avatarAppearence,ManagerBase<WidgetManager>.Instance.GetCamera().WorldToScreenPoint(footReference.position));
    }

    public void HideAppearence()
    {
        ManagerBase<UIManager>.Instance.StopRankerLookView();
    }


    
    void OnDrag()
    {
        float deltaX = UICamera.currentTouch.delta.x;
        GameObject rankerCam = ManagerBase<UIManager>.Instance.rankerCam;
        if (rankerCam != null)
        {
            Transform dummyEquip = rankerCam.transform.Find("Equip");
            // Turns the model by the touch's horizontal movement around the down axis; dragging
            // right rotates it one way and dragging left the other.
            dummyEquip.Rotate(Vector3.down*deltaX);
        }

        if (fameCameraDragEnable)
        {
            // Uses the index from the last ShowFameHallAppearence call, so that call must come
            // first.
            GameObject fameHallCam = ManagerBase<UIManager>.Instance.fameHallCamDic[fameHallCamIndex];
            if (fameHallCam != null)
            {
                Transform dummyEquip = fameHallCam.transform.Find("Equip");
                dummyEquip.Rotate(Vector3.down * deltaX);
            }
        }
        
    }

    //우승감사 출력시
    public void ShowFameHallAppearence(int index)
    {
        if (avatarAppearence != null)
        {
            fameHallCamIndex = index;
            ManagerBase<UIManager>.Instance.StartFameHallLookView(avatarAppearence,
                ManagerBase<WidgetManager>.Instance.GetCamera().WorldToScreenPoint(footReference.position),
                fameHallCamIndex);
        }
    }

    public void HideFameHallAppearence(int index)
    {
        ManagerBase<UIManager>.Instance.StopFameHallLookView(index);
    }

    //우승자 애니메이션(랭킹 연출)
    public void StartWinAnim()
    {
        string aniName = null;
        // Picks a gendered level-up clip and plays it on the stored index. It then spawns a
        // creation effect 1.6 units above this object.
        if (avatarAppearence.Gender == Gender.Female)
        {
            aniName = "w_levelup01";
        }
        else
        {
            aniName = "m_levelup01";
        }
        ManagerBase<UIManager>.Instance.StartFameHallAnim(fameHallCamIndex,aniName);

        GameObject xFX = ResourceHelper.SpawnPrefab(E_BUNDLE_TYPE.FX, "FX_Chr_Create", GameManager.Scene.FXGroup.transform);
        xFX.transform.position = transform.position + Vector3.up*1.6f;
    }
    
    //만렙패배(경고 연출)
    public void StartLoseAnim()
    {
        string aniName = null;
        // Both branches choose "notallowed01", so both genders play the same clip.
        if (avatarAppearence.Gender == Gender.Female)
        {
            aniName = "notallowed01";
        }
        else
        {
            aniName = "notallowed01";
        }
        ManagerBase<UIManager>.Instance.StartFameHallAnim(fameHallCamIndex, aniName);
    }

   
}
