// Stand-in for the sound-manager add-on: there is no audio device, so playing an effect prints the
// clip and the effects volume; the volumes and the music cross-fade are kept.
public static class SoundManager {
	public static float sfxVolume = 1, musicVolume = 1, crossDuration;

	public static void PlaySFX(string clipName, bool loop = false) => System.Console.WriteLine($"SFX {clipName} at volume {sfxVolume:F2}");
	public static void SetVolumeSFX(float volume) => sfxVolume = volume;
	public static void SetVolumeMusic(float volume) => musicVolume = volume;
	public static void SetCrossDuration(float duration) => crossDuration = duration;
}
