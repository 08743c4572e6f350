/*
 * Plain serializable records: an achievement with rank and icon, and a player's cash, xp and
 * kills.
 */
using System;
using UnityEngine;

[Serializable]
public class Achievement
{
    public string name;
    public string description;
    public int rank;
    public Texture2D icon;
}

[Serializable]
public class TopPlayer
{
    public string name;
    public int cash;
    public int xp;
    public int kills;
}
