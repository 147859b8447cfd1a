/*
 * Holds one shop cell's index, item data and three input callbacks for a reusable list cell; the
 * constructor only stores its arguments, so any of them may be null.
 */
using System;
using UnityEngine;
using Core;
using QuavaRix;

public class RoadShopCellData : IReuseCellData
{
    public int Index
    {
        get;
        set;
    }
    public StorageStuffItemData Data
    {
        get;
        set;
    }
    public EventDelegate OnClick
    {
        get;
        set;
    }
    public EventDelegate OnPress
    {
        get;
        set;
    }
    public EventDelegate OnRelease
    {
        get;
        set;
    }

    public RoadShopCellData(int index, StorageStuffItemData data, EventDelegate onClick, EventDelegate onPress, EventDelegate onRelease)
    {
        Index = index;
        Data = data;
        OnClick = onClick;
        OnPress = onPress;
        OnRelease = onRelease;
    }
}
