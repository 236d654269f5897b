/*
 * Keeps the settings screen's music and sound toggles in step with the Audio singleton. Start
 * copies its mute flags into local fields, and each toggle method flips its flag, writes it back
 * and plays the matching animation.
 */
using UnityEngine;

public class Setting : MonoBehaviour
{
	private bool musicMute;
	private bool soundMute;
	[SerializeField]
	private Animator musicToggleAnimator;
	[SerializeField]
	private Animator soundToggleAnimator;

	void Start()
	{
		musicMute = Audio.instance.MusicMute;
		soundMute = Audio.instance.SoundMute;
	}

	public void MusicToggle()
	{
		musicMute = !musicMute;
		Audio.instance.MusicMute = musicMute;
		musicToggleAnimator.Play(musicMute ? "Toggle Disable" : "Toggle Enable");
	}

	public void SoundToggle()
	{
		soundMute = !soundMute;
		Audio.instance.SoundMute = soundMute;
		soundToggleAnimator.Play(soundMute ? "Toggle Disable" : "Toggle Enable");
	}
}
