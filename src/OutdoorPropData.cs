/*
 * Empty data holder for an outdoor prop, with no fields yet.
 */
using UnityEngine;

public class OutdoorPropData
{
    public OutdoorPropData()
    {
    }
}
