/*
 * Holds an expiry time and a list of QuavaRix paper items.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using QuavaRix;

public class PondFishingPaperData
{
    public System.DateTime ExpireAt { get; set; }
    public List<QuavaRix.PondFishingPaperItem> Items { get; set; }
}
