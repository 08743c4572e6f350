/*
 * Holds one player's record for GameRules: identity, health, team (-1 until set, skipped in
 * counts) and score tallies.
 */
using UnityEngine;
using System;
using UnityScript.Lang;

[Serializable]
public class PlayerNode
{
    public PhotonPlayer player;
    public string name;
    public Health health;
    public int team = -1;
    public int kills;
    public int deaths;
    public int objectivePoints;
    public int xp;
    public int money;
}
