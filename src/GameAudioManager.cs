/*
 * Plays clips loaded by name from Resources under "Audios/", caching each loaded clip in
 * loadedAudio so later calls skip the load. One instance, set in Awake and kept across scene
 * loads, backs the static entry points. These return quietly when there is no instance, the name
 * is empty or the clip is missing. Effects and one-shot BGM each get a temporary GameObject that
 * is destroyed after the clip's length, while looping BGM sources are handed to the caller.
 * SoundLock blocks effects and one-shot BGM but not looping BGM.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameAudioManager : MonoBehaviour
{
	public string musicName;
	private Dictionary<string, AudioClip> loadedAudio = new Dictionary<string, AudioClip>();
	private List<AudioSource> audios = new List<AudioSource>();
	private static GameObject backGroundMusic;
	private static AudioSource BackGroundMusicSourceCache;
	public static AudioSource bgm;
	public static bool SoundLock;
	public static GameAudioManager instance = null;

	public static AudioSource BackGroundMusicSource
	{
		get
		{
			// The cache stays null while backGroundMusic is unset or destroyed, because Unity's
			// bool conversion treats both as false.
			if (backGroundMusic && (BackGroundMusicSourceCache == null))
			{
				BackGroundMusicSourceCache = backGroundMusic.GetComponent<AudioSource>();
			}
			return BackGroundMusicSourceCache;
		}
	}

	private void Awake()
	{
		instance = this;
		Resources.UnloadUnusedAssets();
		DontDestroyOnLoad(gameObject);
		// The lock is the inverse of the saved sound flag, so turning sound off blocks effects.
		StartBGM(!LocalDataService.GetPlayerInfo().sound);
	}

	public void StartBGM(bool soundLock)
	{
		SoundLock = soundLock;
	}

	public static void PlayAudio(string audioName)
	{
		if (instance == null || SoundLock || string.IsNullOrEmpty(audioName))
		{
			return;
		}
		if (!instance.loadedAudio.ContainsKey(audioName))
		{
			AudioClip audioClip = Resources.Load<AudioClip>($"Audios/{audioName}");
			// A clip that fails to load is not cached, so the next call with that name tries the
			// load again.
			if (!audioClip)
			{
				return;
			}
			instance.loadedAudio.Add(audioName, audioClip);
		}
		instance.PlayAudio(instance.loadedAudio[audioName]);
	}

	public static void PlayBGM(string audioName)
	{
		if (instance == null || SoundLock || string.IsNullOrEmpty(audioName))
		{
			return;
		}
		if (!instance.loadedAudio.ContainsKey(audioName))
		{
			AudioClip audioClip = Resources.Load<AudioClip>($"Audios/{audioName}");
			if (!audioClip)
			{
				return;
			}
			instance.loadedAudio.Add(audioName, audioClip);
		}
		instance.PlayBGM(instance.loadedAudio[audioName]);
	}

	public static AudioSource PlayLoopBGM(string audioName)
	{
		if (instance == null || string.IsNullOrEmpty(audioName))
		{
			return null;
		}
		if (!instance.loadedAudio.ContainsKey(audioName))
		{
			AudioClip audioClip = Resources.Load<AudioClip>($"Audios/{audioName}");
			if (!audioClip)
			{
				return null;
			}
			instance.loadedAudio.Add(audioName, audioClip);
		}
		return instance.PlayLoopBGM(instance.loadedAudio[audioName]);
	}

	private void PlayAudio(AudioClip ac)
	{
		base.StartCoroutine(PlayAudioAndDestroy(ac));
	}

	private void PlayBGM(AudioClip ac)
	{
		base.StartCoroutine(PlayBGMAndDestroy(ac));
	}

	private AudioSource PlayLoopBGM(AudioClip ac)
	{
		return PlayLoopBGMAndDestroy(ac);
	}

	private void DisabelAudios()
	{
		foreach (AudioSource item in audios)
		{
			item.volume = 0f;
		}
	}

	private System.Collections.IEnumerator PlayAudioAndDestroy(AudioClip ac)
	{
		// Silences every effect still playing, so only the newest one is heard. The silenced
		// sources still run their own timers and are destroyed when those end.
		DisabelAudios();
		GameObject audioObject = new GameObject();
		audioObject.name = audioObject.GetInstanceID().ToString();
		AudioSource audioSource = audioObject.AddComponent<AudioSource>();
		audioSource.volume = 1f;
		audioSource.loop = false;
		audioSource.clip = ac;
		audioSource.playOnAwake = false;
		audioSource.Play();
		audios.Add(audioSource);
		yield return new WaitForSeconds(ac.length);
		// The source is removed from the list before its object is destroyed, so DisabelAudios
		// never reaches a destroyed source.
		audios.Remove(audioSource);
		UnityEngine.Object.Destroy(audioObject);
	}

	private System.Collections.IEnumerator PlayBGMAndDestroy(AudioClip ac)
	{
		GameObject audioObject = new GameObject();
		audioObject.name = audioObject.GetInstanceID().ToString();
		AudioSource audioSource = audioObject.AddComponent<AudioSource>();
		audioSource.volume = 1f;
		audioSource.loop = false;
		audioSource.clip = ac;
		audioSource.playOnAwake = false;
		audioSource.Play();
		// The object survives scene loads, and so does this manager running the coroutine, so the
		// timed Destroy still happens.
		DontDestroyOnLoad(audioObject);
		yield return new WaitForSeconds(ac.length);
		UnityEngine.Object.Destroy(audioObject);
	}

	private AudioSource PlayLoopBGMAndDestroy(AudioClip ac)
	{
		GameObject audioObject = new GameObject();
		audioObject.name = audioObject.GetInstanceID().ToString();
		AudioSource audioSource = audioObject.AddComponent<AudioSource>();
		audioSource.volume = 0.5f;
		audioSource.loop = true;
		audioSource.clip = ac;
		audioSource.playOnAwake = false;
		// The source is muted rather than never played, so UpdateBGMVolume can switch it on later
		// through the music setting.
		audioSource.mute = !LocalDataService.GetPlayerInfo().music;
		audioSource.Play();
		return audioSource;
	}

	public static void UpdateBGMVolume()
	{
		// The static bgm must already be assigned; if it is null, this line throws.
		bgm.GetComponent<AudioSource>().mute = !LocalDataService.GetPlayerInfo().music;
	}

	private void OnDestroy()
	{
		// Clearing instance turns every static play call into a no-op after this manager is gone.
		instance = null;
		Resources.UnloadUnusedAssets();
	}
}
