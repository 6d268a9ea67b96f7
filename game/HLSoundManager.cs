/*
 * Plays music and sound effects from a single instance kept across scenes. OnEnable makes the
 * first instance the static Instance and destroys later copies, passing their bgmName on to it.
 * Requesting a track only sets normalBGM. Update then fades the source out, swaps the clip at zero
 * volume and fades back up to volume. Effects are looked up by clip name and played at a point.
 */
using UnityEngine;
using System.Collections.Generic;

public class HLSoundManager : MonoBehaviour 
{
	public float fadeSpeed = 0.8f;

	public float volume = 0.7f;

	public float sfxVolume = 0.9f;

	public AudioClip[] soundFx;

	public AudioClip[] bgm;

	public string bgmName;

	bool started = false;

	Dictionary<string, AudioClip> soundFxDictionary = new Dictionary<string, AudioClip>();

	Dictionary<string, AudioClip> bgmDictionary = new Dictionary<string, AudioClip>();

	AudioSource thisAudio;

	bool fadeOut;

	public static HLSoundManager Instance
	{
		get;
		private set;
	}

	public void StandByNextSong()
	{
		// No clip has an empty name, so Update fades the current track out and leaves the music
		// silent until a new track is requested.
		normalBGM = string.Empty;
	}

	void Start()
	{
		foreach(AudioClip clip in soundFx)
			soundFxDictionary[clip.name] = clip;

		foreach(AudioClip clip in bgm)
			bgmDictionary[clip.name] = clip;

		// started is per instance, so this initial request is made once by the object that keeps
		// running.
		if(!started)
		{
			Instance.BeginNormalBGM(bgmName);
			started = true;
		}
	}

	public new AudioSource audio
	{
		get
		{
			// The component is cached the first time it is found.
			if(!thisAudio) thisAudio = base.audio;
			return thisAudio;
		}
	}

	enum PlayingSituation : int
	{
		Normal,
		Battlefield,
		Event
	}

	void OnEnable()
	{
		if(!Instance)
		{
			Instance = this;
			DontDestroyOnLoad(gameObject);

			// The added source loops, so a track repeats until Update swaps the clip.
			if(!audio)
			{
				gameObject.AddComponent<AudioSource>();
				audio.volume = volume;
				audio.loop = true;
			}
		}
		else
		if(Instance != this)
		{
			Destroy(gameObject);
			Instance.BeginNormalBGM(bgmName);
		}
	}

	PlayingSituation situation;

	AudioClip battleBGM;

	string normalBGM = string.Empty;

	void Update()
	{
		bool wantStop = fadeOut;
		switch(situation)
		{
			case PlayingSituation.Normal:
			{
				// A mismatched clip fades out first and is replaced only at zero volume, which
				// gives a fade-out followed by a fade-in.
				if(!audio.clip || audio.clip.name != normalBGM)
				{
					wantStop = true;
					if(audio.volume == 0)
					{
						audio.Stop();
						audio.clip = GetBGM(normalBGM);
						audio.Play();
					}
				}
				break;
			}
		}

		// The target volume is kept between 0 and 0.9.
		volume = Mathf.Clamp(volume, 0, 0.9f);

		if(wantStop)
			audio.volume = Mathf.MoveTowards(audio.volume, 0, fadeSpeed * Time.deltaTime);
		else
			audio.volume = Mathf.MoveTowards(audio.volume, volume, fadeSpeed * Time.deltaTime);;
	}

	AudioClip GetBGM(string id)
	{
		if(bgmDictionary.ContainsKey(normalBGM))
			return bgmDictionary[normalBGM];
		return null;
	}

	public AudioClip GetSE(string file)
	{
		if(soundFxDictionary.ContainsKey(file))
			return soundFxDictionary[file];

		return null;
	}

	public void BeginBattleBGM(string file)
	{
		if(bgmDictionary.ContainsKey(file))
		{
			BeginBattleBGM(bgmDictionary[file]);
		}
	}

	public void BeginBattleBGM(AudioClip bgm)
	{
		if(audio && audio.clip == bgm)
			return;

		// Remembers the normal track so that EndBattleBGM can return to it.
		if(situation == PlayingSituation.Normal)
			normalBGM =  audio.clip.name;

		battleBGM = bgm;
		situation = PlayingSituation.Battlefield;
	}

	public void EndBattleBGM()
	{
		situation = PlayingSituation.Normal;
		BeginNormalBGM(normalBGM);
	}

	public void BeginNormalBGM(string file)
	{
		// An empty name fades the music out. An unknown non-empty name changes nothing.
		if(bgmDictionary.ContainsKey(file))
		{
			BeginNormalBGM(bgmDictionary[file]);
		}
		else
		if(file == string.Empty)
			fadeOut = true;
	}

	public void BeginNormalBGM(AudioClip bgm)
	{
		normalBGM = bgm.name;

		if(audio && audio.clip == bgm)
			return;

		fadeOut = false;

		normalBGM = bgm.name;

		situation = PlayingSituation.Normal;
	}

	public void PlaySoundFx(string fx, Vector3 position)
	{
		// Vector3.zero stands for no position, so the clip plays at the main camera.
		if(position == Vector3.zero && Camera.main)
			position = Camera.main.transform.position;

		AudioClip clip = GetSE(fx);
		if(clip)
			AudioSource.PlayClipAtPoint(clip, position, sfxVolume);
	}
}
