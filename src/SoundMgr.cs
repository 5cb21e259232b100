/*
 * Awake sets the static instance and adds the music source. init then adds effect channels up to a
 * count and applies the saved mute setting. Effects rotate through those channels, while each
 * named single channel gets its own source that stops before every new sound. mute writes the
 * setting to GData, saves, and applies it to every existing source.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Music and sound effects; effects take the channels in turn, and mute is kept in GData.isMute.
/// </summary>
public class SoundMgr : MonoBehaviour
{
	public static SoundMgr instance;
	public AudioSource bgm;
	List<AudioSource> channels = new List<AudioSource>();
	Dictionary<string, AudioSource> singleChannels = new Dictionary<string, AudioSource>();
	int nextChannel;

	void Awake()
	{
		instance = this;
		bgm = gameObject.AddComponent<AudioSource>();
	}

	public void init(int channelCount)
	{
		// Only adds sources up to channelCount and never removes any, so a second call with the
		// same count adds none.
		for (int i = channels.Count; i < channelCount; i++)
		{
			channels.Add(gameObject.AddComponent<AudioSource>());
		}
		mute(GData.isMute);
	}

	public void playEft(string path, bool loop = false, float volume = 1f, float pitch = 1f)
	{
		// Until init has added channels, effects are silently skipped.
		if (channels.Count == 0)
		{
			return;
		}
		AudioSource source = channels[nextChannel];
		// The channel index wraps around; with three channels, successive effects use 0, 1, 2, 0.
		nextChannel = (nextChannel + 1) % channels.Count;
		play(source, path, loop, volume, pitch);
	}

	//同一声道只播放一个音效
	public void playSingleEft(string path, string channel)
	{
		if (!singleChannels.ContainsKey(channel))
		{
			singleChannels[channel] = gameObject.AddComponent<AudioSource>();
			// A source created later would miss an earlier mute() call, so it copies the current
			// setting when created.
			singleChannels[channel].mute = isMute();
		}
		// Stopping first means a channel name never plays two sounds at once.
		singleChannels[channel].Stop();
		play(singleChannels[channel], path, false, 1f, 1f);
	}

	public void playBgm(string path, bool loop, float volume)
	{
		play(bgm, path, loop, volume, bgm.pitch);
	}

	void play(AudioSource source, string path, bool loop, float volume, float pitch)
	{
		source.clip = Resources.Load<AudioClip>(path);
		source.loop = loop;
		source.volume = volume;
		source.pitch = pitch;
		source.Play();
	}

	public void SetBgmVolume(float volume)
	{
		bgm.volume = volume;
	}

	public bool isMute()
	{
		return GData.isMute;
	}

	public void mute(bool value)
	{
		// The setting is saved before being applied, so it survives even if no other save follows.
		GData.isMute = value;
		GData.save();
		bgm.mute = value;
		foreach (AudioSource source in channels)
		{
			source.mute = value;
		}
		foreach (AudioSource source in singleChannels.Values)
		{
			source.mute = value;
		}
	}
}
