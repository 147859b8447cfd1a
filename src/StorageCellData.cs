/*
 * Holds one storage cell's values for a reusable list cell: item reference, bundle, texture name,
 * usage counts and storage type. All of them are set once in the constructor, except Index and
 * UsedCount, which stay publicly writable.
 */
using System;

public class StorageCellData : IReuseCellData
{
    public StorageCellData(int index, int refID, int bundleNumber, string textureName, int usedCount, int unusedCount, StorageType storageType, bool packageMode = false)
    {
        Index = index;
        RefID = refID;
        BundleNumber = bundleNumber;
        TextureName = textureName;
        UsedCount = usedCount;
        // TotalCount is fixed here as used plus unused, e.g. 3 used and 5 unused give 8; later
        // writes to UsedCount do not change it.
        TotalCount = usedCount + unusedCount;
        StorageType = storageType;
        PackageMode = packageMode;
    }

    public int Index { get; set; } // cell index
    public int RefID { get; private set; }
    public int BundleNumber { get; private set; }
    public string TextureName { get; private set; }
    public int UsedCount { get; set; }
    public int AvatarUsedCount { get; private set; }
    public int MannequinUsedCount { get; private set; }
    public int TotalCount { get; private set; }
    public StorageType StorageType { get; private set; }
    public bool PackageMode { get; private set; }
}
