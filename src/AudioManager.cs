/*
 * Plays the game's sound effects: one-off clips at world positions on short-lived objects, and
 * timed player clips that all share the player's single AudioSource through GameManager. The
 * player coroutines must be run with StartCoroutine, and each one returns early when GameManager
 * has no player. Because they share one source, they compete for it: some stop whatever is
 * playing, while others play only when the source is idle.
 */
using UnityEngine;
using System.Collections;

public class AudioManager : MonoBehaviour
{
	public static AudioManager instance;

	private AudioSource playerAudio;
	public AudioClip[] axeHitSounds;
	public AudioClip footsteps;
	public AudioClip battleMusic;
	public AudioClip[] cloneSounds;

	[Header("Player SFX")]
	public AudioClip playerDeathClip;
	public AudioClip[] playerHurtSounds;
	public AudioClip foolKillerClip;
	public AudioClip timberBeastClip;
	public AudioClip[] axeWhooshSounds;
	public AudioClip whistlePunkClip;
	public AudioClip dashClip;

	[Header("Clone SFX")]
	public AudioClip whistlePunkLanding;

	private void Awake()
	{
		// Each Awake overwrites the static, so the last AudioManager to wake is the one callers
		// reach.
		instance = this;
	}

	/// <summary>
	/// Builds a throwaway GameObject at pos with its own AudioSource at volume 0.1, so the sound is
	/// heard from that point and needs no pooled source. The clip must not be null, because its
	/// length sets the destroy delay.
	/// </summary>
	public AudioSource PlayClipAt (AudioClip clip, Vector3 pos)
	{
		GameObject tempGO = new GameObject ("TempAudio"); // create the temp object
		tempGO.transform.position = pos; // set its position
		AudioSource aSource = tempGO.AddComponent<AudioSource> (); // add an audio source
		aSource.volume = 0.1f;
		aSource.clip = clip; // define the clip
		aSource.Play (); // start the sound
		// The object is scheduled for destruction after one clip length, so the returned
		// AudioSource is only usable while the clip plays.
		Destroy (tempGO, clip.length); // destroy object after clip duration
		return aSource; // return the AudioSource reference
	}
	public IEnumerator PlayFoolKillerClip ()
	{
		if (GameManager.instance.player == null) yield break; // an older controller: no PlayerController_v2
		yield return new WaitForSeconds (0.6f);

		// Only plays if nothing else is on the player's source after the 0.6 second wait, so this
		// clip never cuts off another sound.
		if (!GameManager.instance.player.playerAudio.isPlaying) {
			GameManager.instance.player.playerAudio.clip = foolKillerClip;
			GameManager.instance.player.playerAudio.loop = false;
			GameManager.instance.player.playerAudio.Play ();
		}
	}

	public IEnumerator PlayTimberBeastClip ()
	{
		if (GameManager.instance.player == null) yield break;
		// Stops the current sound first, so this clip always takes over the source.
		GameManager.instance.player.playerAudio.Stop ();
		// A zero wait still yields, so the clip starts one frame after the stop.
		yield return new WaitForSeconds (0.0f);

		GameManager.instance.player.playerAudio.clip = timberBeastClip;
		GameManager.instance.player.playerAudio.loop = false;
		GameManager.instance.player.playerAudio.Play ();
	}

	public IEnumerator PlayWhoosh (float audioDelay)
	{
		if (GameManager.instance.player == null) yield break;
		yield return new WaitForSeconds (audioDelay);

		// A whoosh is skipped while the source is busy, and also while the timber beast clip is
		// the assigned clip. That lasts until another coroutine assigns a different clip, even
		// after the timber beast clip has finished.
		if (!GameManager.instance.player.playerAudio.isPlaying && GameManager.instance.player.playerAudio.clip != timberBeastClip) {
			// Random.Range with ints excludes the upper bound, so any index from 0 to Length-1 can
			// be picked; the array needs at least one clip.
			GameManager.instance.player.playerAudio.clip = axeWhooshSounds [Random.Range (0, axeWhooshSounds.Length)];
			GameManager.instance.player.playerAudio.loop = false;
			GameManager.instance.player.playerAudio.Play ();
		}
	}
	public IEnumerator PlayWhistlePunkClip ()
	{
		if (GameManager.instance.player == null) yield break;
		// Interrupts the current sound, then leaves a 0.2 second gap of silence before the whistle
		// starts.
		GameManager.instance.player.playerAudio.Stop ();
		yield return new WaitForSeconds (0.2f);

		GameManager.instance.player.playerAudio.clip = whistlePunkClip;
		GameManager.instance.player.playerAudio.loop = false;
		GameManager.instance.player.playerAudio.Play ();
	}
}
