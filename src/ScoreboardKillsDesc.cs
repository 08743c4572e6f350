/*
 * Sorts scoreboard entries by kills, highest first: Compare reads each object's kills through late
 * binding and compares j's value with k's.
 */
using UnityEngine;
using System;
using System.Collections;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[Serializable]
public class ScoreboardKillsDesc : IComparer
{
    public ScoreboardKillsDesc()
    {
    }

    public virtual int Compare(object k, object j)
    {
        return RuntimeServices.UnboxInt32(RuntimeServices.Invoke(UnityRuntimeServices.GetProperty(j, "kills"), "CompareTo", new object[1] { UnityRuntimeServices.GetProperty(k, "kills") }));
    }
}
