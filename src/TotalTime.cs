using UnityEngine;

/// <summary>
/// Counts the time played across launches.
/// </summary>
public class TotalTime : MonoBehaviour
{
	const string FILE = "totaltime.txt";
	public static TotalTime instance;
	float seconds;

	void Awake()
	{
		instance = this;
		seconds = ES2.Exists(FILE) ? ES2.Load<float>(FILE) : 0f;
	}

	void Update()
	{
		seconds += Time.deltaTime;
	}

	/// <summary>
	/// Hours, minutes and seconds played, e.g. "01:02:03".
	/// </summary>
	public string time
	{
		get
		{
			int total = (int)seconds;
			return (total / 3600).ToString("00") + ":" + (total / 60 % 60).ToString("00") + ":" + (total % 60).ToString("00");
		}
	}

	// Also keeps the counters GData gathered since its last save.
	void save()
	{
		ES2.Save<float>(seconds, FILE);
		GData.save();
	}

	void OnApplicationPause(bool pause)
	{
		if (pause)
		{
			save();
		}
	}

	void OnApplicationQuit()
	{
		save();
	}
}
