using UnityEngine;

/// <summary>
/// alr: the gift bag counts down; One: a gift was taken and the bag stays hidden until a new game.
/// </summary>
public enum TimeType
{
	alr,One
}

/// <summary>
/// The gift bag countdown, kept in PlayerPrefs through PlayerData.
/// </summary>
public class TimeR
{
	float time;
	TimeType timeType;

	public void DoStartTime()
	{
		time = PlayerData.instance.GetTimeData();
		timeType = PlayerData.instance.GetSaveTimeType();
	}

	/// <summary>
	/// Counts down one frame and gives the time left, e.g. "01:30".
	/// </summary>
	public string m_Update()
	{
		ReduceTime(Time.deltaTime);
		int left = (int)System.Math.Ceiling(time);
		return (left / 60).ToString("00") + ":" + (left % 60).ToString("00");
	}

	public bool IsGetGiftbag
	{
		get { return time <= 0; }
	}

	public TimeType GetTimeType
	{
		get { return timeType; }
	}

	public void CutTimeType()
	{
		timeType = TimeType.One;
		SaveTime();
	}

	public void SaveTime()
	{
		PlayerData.instance.SaveTime(time, timeType);
	}

	public void ReduceTime(float seconds)
	{
		time -= seconds;
		if (time < 0)
		{
			time = 0;
		}
	}
}
