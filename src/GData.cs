/*
 * Holds the game-wide state in static fields. init reads each saved value, or its default when
 * gdata.txt is missing, and initMoney reads the fate sand on its own. Every method that changes
 * saved state calls save, which rewrites all saved fields in one file. Wins are marked by separate
 * files whose existence is the flag. Spending or earning goes through addMoney, which also tells
 * MsgCenter listeners the new total.
 */
using System;

/// <summary>
/// Game-wide state, saved across launches: fate sand (money), records and settings. The mode
/// fields describe the run being played and are not saved.
/// </summary>
public static class GData
{
	const string FILE = "gdata.txt";
	const string WIN_FILE = "gamewin.txt";
	const string HARD_WIN_FILE = "hardmodewin.txt";

	/// <summary>
	/// The mode, day limit and hard flag are not written by save, so each run sets them afresh.
	/// </summary>
	public static UIGameMain.eGameMode gameMode = UIGameMain.eGameMode.normal;
	public static int limitDay = 365;
	public static bool isHardMode;

	public static bool isMute;
	public static float money;
	public static int deadCount;
	public static int drawCount;
	public static int ssrCount;
	public static int maxDays;
	public static int minDaysBeat;
	public static int tradeModeMaxMoney;
	public static int surviveModeMaxDay;
	public static int combo100ModeMaxCount;
	public static bool isOpenFateGear;
	public static bool hasIAP;
	static string bonusDay;

	public static string fixMoney
	{
		get { return money.ToString("F1"); }
	}

	//还没死过
	public static bool newUser
	{
		get { return deadCount == 0; }
	}

	public static void init()
	{
		// A null reader makes every read below return its default.
		ES2Reader reader = ES2.Exists(FILE) ? ES2Reader.Create(FILE) : null;
		isMute = read(reader, "isMute", false);
		deadCount = read(reader, "deadCount", 0);
		drawCount = read(reader, "drawCount", 0);
		ssrCount = read(reader, "ssrCount", 0);
		maxDays = read(reader, "maxDays", 0);
		// Above any day limit, so the first win is a record.
		minDaysBeat = read(reader, "minDaysBeat", 999);
		tradeModeMaxMoney = read(reader, "tradeModeMaxMoney", 0);
		surviveModeMaxDay = read(reader, "surviveModeMaxDay", 0);
		combo100ModeMaxCount = read(reader, "combo100ModeMaxCount", 0);
		isOpenFateGear = read(reader, "isOpenFateGear", false);
		hasIAP = read(reader, "hasIAP", false);
		// An empty bonusDay never equals a date, so the first dailyBonus call after a fresh
		// install returns true.
		bonusDay = read(reader, "bonusDay", "");
		// The upgrade levels are reloaded together with the rest of the state.
		FateGearData.fateData = new FateGearData();
	}

	public static void initMoney()
	{
		// Reads only the money tag; without the file the fate sand starts at 0.
		money = ES2.Exists(FILE) ? ES2Reader.Create(FILE).Read<float>("money") : 0f;
	}

	static T read<T>(ES2Reader reader, string tag, T defaultValue)
	{
		return reader == null ? defaultValue : reader.Read<T>(tag);
	}

	/// <summary>
	/// Rewrites the file with every saved field, including money, so a save from any method keeps
	/// all of them.
	/// </summary>
	public static void save()
	{
		ES2Writer writer = ES2Writer.Create(FILE);
		writer.Write<float>(money, "money");
		writer.Write<bool>(isMute, "isMute");
		writer.Write<int>(deadCount, "deadCount");
		writer.Write<int>(drawCount, "drawCount");
		writer.Write<int>(ssrCount, "ssrCount");
		writer.Write<int>(maxDays, "maxDays");
		writer.Write<int>(minDaysBeat, "minDaysBeat");
		writer.Write<int>(tradeModeMaxMoney, "tradeModeMaxMoney");
		writer.Write<int>(surviveModeMaxDay, "surviveModeMaxDay");
		writer.Write<int>(combo100ModeMaxCount, "combo100ModeMaxCount");
		writer.Write<bool>(isOpenFateGear, "isOpenFateGear");
		writer.Write<bool>(hasIAP, "hasIAP");
		writer.Write<string>(bonusDay, "bonusDay");
		writer.Save();
		writer.Dispose();
	}

	/// <summary>
	/// A negative value spends. The dispatch comes after save, and its data is the new total.
	/// </summary>
	public static void addMoney(float value)
	{
		money += value;
		save();
		MsgCenter.instance.dispatch(new Message("FATESAND_CHANGE", null, money));
	}

	/// <summary>
	/// True the first time it is asked on a calendar day.
	/// </summary>
	public static bool dailyBonus()
	{
		// Compares local calendar dates as yyyy-MM-dd strings. The second call on the same day
		// returns false.
		string today = DateTime.Now.ToString("yyyy-MM-dd");
		if (bonusDay == today)
		{
			return false;
		}
		bonusDay = today;
		save();
		return true;
	}

	public static bool hasGameWin()
	{
		return ES2.Exists(WIN_FILE);
	}

	public static bool hasHardModeWin()
	{
		return ES2.Exists(HARD_WIN_FILE);
	}

	public static void tagGameWin()
	{
		// The normal win file is written on every win, and a hard-mode win also writes its own
		// file.
		ES2.Save<int>(1, WIN_FILE);
		if (isHardMode)
		{
			ES2.Save<int>(1, HARD_WIN_FILE);
		}
		save();
	}

	public static void updateMaxDay(int days)
	{
		// Survive mode keeps its own record, so its days never raise maxDays.
		if (gameMode == UIGameMain.eGameMode.survive)
		{
			surviveModeMaxDay = Math.Max(surviveModeMaxDay, days);
		}
		else
		{
			maxDays = Math.Max(maxDays, days);
		}
		save();
	}
}
