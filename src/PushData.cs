/*
 * Plain data for one push: send time, message, category and a flag.
 */
using System;
using UnityEngine;

public class PushData
{
    public DateTime sendAt;
    public string pushMsg;
    public int category;
    public bool ignoreShortTerm;
}
