/*
 * Plain fields pairing an identifier type and reference id with counts and a sort key.
 */
using UnityEngine;
using QuavaRix;

public class PropInfoData
{
    public IdentifierType idType;
    public int refId;
    public int possibleCount;
    public int inFieldCount;
    public int sortKey;
}
