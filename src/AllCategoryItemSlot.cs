/*
 * Reusable scroll-view cell for the all-items collection view. UpdateData binds an
 * AllCategoryItemCellData and picks the icon's material and texture from it. ShowTooltip and
 * HideTooltip put the item's localized name in the shared collection tooltip.
 * AllCategoryItemCellData carries the item reference, the recorded flag and, for clothing, the
 * sub-category and the hair or face texture source.
 */
using UnityEngine;
using QuavaRix;
using QuavaRix.Blueprint;

/// <summary>
/// 전체보기 카테고리별 아이템 슬롯.
/// </summary>
public class AllCategoryItemSlot : UIReuseScrollViewCell
{
    public UITexture iconTexture;
    public AllCategoryItemCellData data;

    private const string normalBG = "StitchBoxBrown";
    private const string usedBG = "StitchBoxGreen";
    private const string lockBG = "StitchBoxGray";

    private bool isEnableTouch;

    public override void UpdateData(IReuseCellData cellData)
    {
        // The as cast gives null for any other cell data type, so callers must pass
        // AllCategoryItemCellData.
        data = cellData as AllCategoryItemCellData;
        UpdateView();
    }

    //카테고리 목록에서 아이템 바인딩
    private void UpdateView()
    {
        // Loads the EquipmentOn or EquipmentOff material from Resources on every bind.
        if (data.IsRecorded)
        {
            //1. 가지고 기록이 있는 경우
            iconTexture.material = Resources.Load<Material>("Materials/EquipmentOn");
        }
        else
        {
            //2. 가지고 있는데 기록이 없는경우(실루엣)
            iconTexture.material = Resources.Load<Material>("Materials/EquipmentOff");
        }

        // Hair and face icons come from the bundle number and texture name; other clothing,
        // furniture and field icons come from RefID. A tab outside these three keeps the texture
        // from the cell's previous binding.
        switch (data.CategoryType)
        {
            case UIAllCategoryTab.Cloth:
                if (data.SubIndex == (int)UIAllCategoryClothSub.Hair)
                {
                    iconTexture.mainTexture = ResourceHelper.GetHairTexture(data.BundleNumber, data.TextureName);
                }
                else if (data.SubIndex == (int)UIAllCategoryClothSub.Face)
                {
                    iconTexture.mainTexture = ResourceHelper.GetFaceTexture(data.BundleNumber, data.TextureName);
                }
                else
                {
                    iconTexture.mainTexture = ResourceHelper.GetEquipmentIconTextureById(data.RefID);
                }
                break;
            case UIAllCategoryTab.Furniture:
                iconTexture.mainTexture = ResourceHelper.GetFurnitureIconTextureById(data.RefID);
                break;
            case UIAllCategoryTab.Field:
                iconTexture.mainTexture = ResourceHelper.GetFieldDecoIconTextureById(data.RefID);
                break;
        }
    }

    public void ShowTooltip(GameObject slot)
    {
        // Each tab reads the name from its own table, with Field items looked up in the Artifact
        // table, so RefID must exist there. The slot's transform anchors the tooltip, and
        // IsRecorded is passed along.
        switch (data.CategoryType)
        {
            case UIAllCategoryTab.Cloth:
                Equipment equipmentInfo = BlueprintStorage.Instance.Tables.Equipment[data.RefID];
                (ManagerBase<WidgetManager>.Instance.ShowWidget("Tooltip Collection") as TooltipCollection).UpdateView(slot.transform, equipmentInfo.L10N().ExtName, data.IsRecorded);
                break;
            case UIAllCategoryTab.Furniture:
                Furniture furnitureInfo = BlueprintStorage.Instance.Tables.Furniture[data.RefID];
                (ManagerBase<WidgetManager>.Instance.ShowWidget("Tooltip Collection") as TooltipCollection).UpdateView(slot.transform, furnitureInfo.L10N().ExtName, data.IsRecorded);
                break;
            case UIAllCategoryTab.Field:
                Artifact artifactInfo = BlueprintStorage.Instance.Tables.Artifact[data.RefID];
                (ManagerBase<WidgetManager>.Instance.ShowWidget("Tooltip Collection") as TooltipCollection).UpdateView(slot.transform, artifactInfo.L10N().ExtName, data.IsRecorded);
                break;
        }
    }

    /// <summary>
    /// Hides the same named tooltip widget that ShowTooltip opens.
    /// </summary>
    public void HideTooltip()
    {
        ManagerBase<WidgetManager>.Instance.HideWidget("Tooltip Collection");
    }

    public void OnPressItemSlot() { }

    public void OnReleaseItemSlot() { }

    public void OnDragOutItemSlot() { }

    public void OnClickItemSlot() { }
}


/// <summary>
/// 전체보기 카테고리별 아이템 셀 데이터
/// </summary>
public class AllCategoryItemCellData : IReuseCellData
{
    public int Index { get; set; }
    public int RefID { get; private set; }
    public bool IsRecorded { get; private set; }
    //카테고리 타입.에셋번들 정보를 {카테고리타입}{refid}{하위분류} 조합으로 결정
    public UIAllCategoryTab CategoryType { get; set; }
    //에셋번들 구할 때 카테고리가 옷인경우 필요
    public int SubIndex { get; set; }
    //머리카락, 얼굴로부터 텍스쳐를 가져오는 경우 필요
    public int BundleNumber { get; private set; }
    //머리카락, 얼굴로부터 텍스쳐를 가져오는 경우 필요
    public string TextureName { get; private set; }

    /// <summary>
    /// Full form, needed when the icon comes from a hair or face texture.
    /// </summary>
    public AllCategoryItemCellData(int index, int refID, bool isRecorded, UIAllCategoryTab type, int subIndex, int bundleNumber, string texName)
    {
        Index = index;
        this.RefID = refID;
        IsRecorded = isRecorded;
        CategoryType = type;
        SubIndex = subIndex;
        BundleNumber = bundleNumber;
        TextureName = texName;
    }

    /// <summary>
    /// Leaves BundleNumber at 0 and TextureName null, so it fits items whose icon is found by
    /// RefID.
    /// </summary>
    public AllCategoryItemCellData(int index, int refID, bool isRecorded, UIAllCategoryTab type, int subIndex)
    {
        Index = index;
        this.RefID = refID;
        IsRecorded = isRecorded;
        CategoryType = type;
        SubIndex = subIndex;
    }

    /// <summary>
    /// Also leaves SubIndex at 0, which only the Cloth tab reads.
    /// </summary>
    public AllCategoryItemCellData(int index, int refID, bool isRecorded, UIAllCategoryTab type)
    {
        Index = index;
        this.RefID = refID;
        IsRecorded = isRecorded;
        CategoryType = type;
    }
}
