// Stand-ins for the outside services the game calls, none of which is on NuGet or reachable here:
// the joystick package CnControls (only imported), the ad service RaldabexAD (no video here: it
// reports the video as watched and runs the reward), the payment SDK bridge AndroidIapppay (never
// reports a payment) and the game services AchievementMgr (keeps each board's reported record in
// memory and prints them). Only the members the game's scripts call.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace CnControls { }

public class RaldabexAD
{
	public static RaldabexAD ins = new RaldabexAD();

	public void showRewardedVideo(UnityAction onRewarded)
	{
		Debug.Log("RaldabexAD: rewarded video watched");
		onRewarded();
	}
}

public class AndroidIapppay : MonoBehaviour
{
	public delegate void PaySuccess();
	public delegate void PayCallback(string reason, string tip);
	public PaySuccess _paySuccess;
	public PayCallback _payCallback;

	public void init() { }
}

public class AchievementMgr
{
	public static AchievementMgr instance = new AchievementMgr();
	Dictionary<string, int> best = new Dictionary<string, int>();

	public void login(bool silent) { }

	public void reportScore(string board, int score)
	{
		best[board] = score;
	}

	public void showLeaderboardUI()
	{
		Console.WriteLine("Leaderboard:");
		foreach (KeyValuePair<string, int> pair in best) Console.WriteLine(pair.Key + " " + pair.Value);
	}
}
