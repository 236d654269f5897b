/*
 * Singleton that plays sound clips by name at their set volumes and keeps mute flags for separate
 * music and sound sources. Start copies the sources' mute state into those flags.
 */
using UnityEngine;

public class Audio : MonoBehaviour
{
	public static Audio instance = null;
	
	[System.Serializable]
	public struct Sound
	{
		public float volume;
		public AudioClip audioClip;
	}
	
	private bool musicMute = false;
	private bool soundMute = false;
	
	public Sound[] sounds;
	public AudioSource musicSource;
	public AudioSource soundSource;
	
	public bool MusicMute
	{
		get
		{
			return musicMute;
		}
		set
		{
			musicMute = musicSource.mute = value;
		}
	}
	
	public bool SoundMute
	{
		get
		{
			return soundMute;
		}
		set
		{
			soundMute = soundSource.mute = value;
		}
	}
	
	private void Awake()
	{
		instance = this;
	}
	
	private void OnDestroy()
	{
		instance = null;
	}
	
	private void Start()
	{
		musicMute = musicSource.mute;
		soundMute = soundSource.mute;
	}
	
	public void Play(string name)
	{
		// The lookup matches by clip name, and when nothing matches, Find returns a default Sound
		// whose null clip skips playback.
		var target = System.Array.Find(sounds, sound => sound.audioClip.name == name);
		
		if (target.audioClip != null) soundSource.PlayOneShot(target.audioClip, target.volume);
	}
}
