using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>Drives the game as a player does: the host's scene, taps, keys and frames.</summary>
static class Game
{
	public static string folder;

	/// <summary>A first launch in a new save folder, or a launch in the given one.</summary>
	public static void Launch(string saveFolder = null)
	{
		folder = saveFolder ?? Path.Combine(Path.GetTempPath(), "dcl-test-" + Guid.NewGuid());
		GData.gameMode = UIGameMain.eGameMode.normal;
		GData.isHardMode = false;
		GData.limitDay = 365;
		Player.Start(folder);
		Wait(1);
	}

	/// <summary>Quits as the player does, then launches again in the same folder.</summary>
	public static void Relaunch()
	{
		Host.Quit();
		Launch(folder);
	}

	/// <summary>A returning player: one death behind, the daily bonus already taken today.</summary>
	public static void Returning(float fateSand)
	{
		GData.deadCount = 1;
		GData.money = fateSand;
		GData.dailyBonus();
		GData.save();
		Relaunch();
	}

	public static void Tap(string path) { Player.Command("tap Canvas/" + path); }
	public static void Wait(float seconds) { Player.Command("wait " + seconds); }
	public static string Text(string path) { return Host.Find("Canvas/" + path).GetComponent<Text>().text; }
	public static bool Shown(string path) { GameObject g = Host.Find("Canvas/" + path); return g != null && Player.Visible(g); }
	public static PlayerData Pd { get { return PlayerData.instance; } }

	/// <summary>The text of the newest alert under a panel's alert layer.</summary>
	public static string Alert(string panel)
	{
		Transform layer = Host.Find("Canvas/" + panel + "/alertLayer").transform;
		return layer.childCount == 0 ? null : layer.GetChild(layer.childCount - 1).Find("content/info").GetComponent<Text>().text;
	}

	public static void CloseAlerts(string panel)
	{
		while (Alert(panel) != null) Tap(panel + "/alertLayer/alert/content/ok");
	}

	public static string Hint { get { return Shown("hint/dialog") ? Text("hint/dialog/info") : null; } }

	/// <summary>New game from the title, the opening skipped, the talent alert closed.</summary>
	public static void NewGame()
	{
		Tap("titlePanel/newGame");
		SkipOpening();
	}

	public static void SkipOpening()
	{
		Wait(1);
		for (int i = 0; i < 4; i++) Tap("openningPanel/tap");
		Tap("openningPanel/skipAll");
		Wait(1);
		CloseAlerts("gamePanel");
	}

	/// <summary>Only card id comes out of the machine.</summary>
	public static void OnlyDraw(int id)
	{
		Pd.cardWeight = Enumerable.Range(0, 12).Select(i => i == id ? 1 : 0).ToArray();
	}

	public static void NextDay()
	{
		Tap("gamePanel/nextDay");
		Wait(1);
	}
}
