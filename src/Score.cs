/*
 * Groups counters, location text and one game's results as plain public fields, with no logic to
 * fill or check them.
 */
using UnityEngine;
using System;

public class Score {
	public int startedGames;
	public int completedGames;
	public string ip;
	public string city;
	public string region;

	public int score;
	public DateTime date;
	public float gameTime;
	public float preGameTime;
	public int wavesComplete;
	public int shotsFired;
	public int coinsSpent;
	public int coinsCollected;
	public int numCoins;
	public string gameMode;
}
