/*
 * Holds a win count and a loss count for each of four game types, with no behaviour.
 */
using System;
using Boo.Lang;
using UnityEngine;

[Serializable]
public class GameTypeStats
{
	public int dmWins;
	
	public int dmLoss;
	
	public int tdmWins;
	
	public int tdmLoss;
	
	public int ctfWins;
	
	public int ctfLoss;
	
	public int sdWins;
	
	public int sdLoss;
}
