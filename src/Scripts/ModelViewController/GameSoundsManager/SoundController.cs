/*
 * Plays music, ambience and effect clips on fixed AudioSources in response to game events. Effect
 * clips are picked from SoundFXClipArr by index, and music and ambience clips from TracksArr.
 * Music loops with a random silence between plays driven by Invoke. Some effects briefly duck the
 * music through a coroutine that tweens its volume with LeanTween. Block-move sounds share pitch,
 * volume and the delta counter with MoveSoundModifier, which eases them back each frame.
 */
using System.Collections;
using UnityEngine;

public class SoundController : MonoBehaviour
{
	public enum MusicNames
	{
		Ingame,
		Menu
	}

	/// <summary>
	/// The values double as indices into SoundFXClipArr: BuildSound 0, MoveSound 1, ForbiddenSound
	/// 2.
	/// </summary>
	public enum SoundFXnames
	{
		BuildSound,
		MoveSound,
		ForbiddenSound
	}

	private void Awake()
	{
		SoundController.Instance = this;
		this.twGO = new GameObject();
		// MoveSoundModifier.Awake must already have run; otherwise instance is still null here and
		// this line throws.
		this.moveSoundModifGO = MoveSoundModifier.instance.transform.gameObject;
		this.BlockMovedSource.pitch = 1;
		// The music length comes from the first track, the same clip PlayMusic plays, and it sets
		// the length of the play/silence cycle.
		this.musicLength = this.TracksArr[0].length;
	}

	private PlayerPreferences prefs
	{
		get
		{
			return ProgressController.PlayerData.Prefs;
		}
	}

	private void Start()
	{
		// Preferences are applied first, so with sound on TurnSound starts the music loop once at
		// startup.
		this.TurnMusic(!this.prefs.MusicOff);
		this.TurnSound(!this.prefs.SoundOff);
		Events.ItemBought.Subscribe(new System.Action<object[]>(this.OnItemBuy));
		Events.BuildStateEnded.Subscribe(new System.Action(this.OnBuildModeEnded));
		Events.BlockMoved.Subscribe(new System.Action(this.OnBlockMoved));
		Events.BlockBuilded.Subscribe(new System.Action(this.OnBlockbuilded));
		Events.BlockForbidden.Subscribe(new System.Action<object[]>(this.OnBlockForbidden));
		Events.WindowOpenedAny.Subscribe(new System.Action<object[]>(this.onWindowOpened));
		Events.Transfer.Claimed.Subscribe(new System.Action<object[]>(this.onTransferClaimed));
		Events.Transfer.Delivered.Subscribe(new System.Action<object[]>(this.onTransferDelivered));
		Events.Transfer.Sent.Subscribe(new System.Action<object[]>(this.onTransferSent));
		Events.Transfer.TimeReduced.Subscribe(new System.Action(this.onTransferTimeReduced));
		Events.Transfer.NodeSelected.Subscribe(new System.Action(this.onTransferNodeSelected));
		Events.SoundToggleSwithced.Subscribe(new System.Action<object[]>(this.onSoundToggleSwithced));
		Events.MusicToggleSwitched.Subscribe(new System.Action<object[]>(this.onMusicToggleSwitched));
	}

	private void OnDestroy()
	{
		Events.ItemBought.Unsubscribe(new System.Action<object[]>(this.OnItemBuy));
		Events.BuildStateEnded.Unsubscribe(new System.Action(this.OnBuildModeEnded));
		Events.BlockMoved.Unsubscribe(new System.Action(this.OnBlockMoved));
		Events.BlockBuilded.Unsubscribe(new System.Action(this.OnBlockbuilded));
		Events.BlockForbidden.Unsubscribe(new System.Action<object[]>(this.OnBlockForbidden));
		Events.WindowOpenedAny.Unsubscribe(new System.Action<object[]>(this.onWindowOpened));
		Events.Transfer.Claimed.Unsubscribe(new System.Action<object[]>(this.onTransferClaimed));
		Events.Transfer.Delivered.Unsubscribe(new System.Action<object[]>(this.onTransferDelivered));
		Events.Transfer.Sent.Unsubscribe(new System.Action<object[]>(this.onTransferSent));
		Events.Transfer.TimeReduced.Unsubscribe(new System.Action(this.onTransferTimeReduced));
		Events.Transfer.NodeSelected.Unsubscribe(new System.Action(this.onTransferNodeSelected));
		Events.SoundToggleSwithced.Unsubscribe(new System.Action<object[]>(this.onSoundToggleSwithced));
		Events.MusicToggleSwitched.Unsubscribe(new System.Action<object[]>(this.onMusicToggleSwitched));
	}

	private void onMusicToggleSwitched(object[] parameters)
	{
		bool value = (bool)parameters[0];
		// Any duck in progress is stopped first, so that its later volume restore cannot undo the
		// new toggle.
		if (this.fadeCoroutine != null)
		{
			LeanTween.cancel(this.tweenId);
			base.StopCoroutine(this.fadeCoroutine);
		}
		this.TurnMusic(value);
	}

	private void onSoundToggleSwithced(object[] parameters)
	{
		bool value = (bool)parameters[0];
		this.TurnSound(value);
	}

	private void onTransferNodeSelected()
	{
		this.PlaySound(13, this.PopupOpeningSource, false, false, 0f);
	}

	private void onTransferTimeReduced()
	{
		this.PlaySound(15, this.JingleSource, false, false, 0f);
	}

	private void onTransferSent(object[] parameters)
	{
		this.PlaySound(13, this.PopupOpeningSource, false, false, 0f);
	}

	/// <summary>
	/// Ducks the music for 1.5 s while the delivery jingle plays.
	/// </summary>
	private void onTransferDelivered(object[] parameters)
	{
		this.PlaySound(14, this.JingleSource, false, true, 1.5f);
	}

	private void onTransferClaimed(object[] parameters)
	{
		this.PlaySound(16, this.PopupOpeningSource, false, false, 0f);
	}

	public void OnTutorialStepCompleted()
	{
		this.PlaySound(5, this.TutorialGoalSource, false, false, 0f);
	}

	public void OnButtonPressed()
	{
		// Plays as a one-shot, so quick repeated presses overlap instead of restarting the clip.
		this.PlaySound(7, this.PopupOpeningSource, true, false, 0f);
	}

	public void OnItemBuy(object[] parameters)
	{
		this.PlaySound(8, this.PopupOpeningSource, false, false, 0f);
	}

	public void OnBuildModeEnded()
	{
		// Deactivating the modifier object stops its per-frame easing until the next block move
		// turns it back on.
		this.moveSoundModifGO.SetActive(false);
	}

	public void OnBlockbuilded()
	{
		// Resets the move-sound state that OnBlockMoved builds up, so the next move starts at
		// pitch 1 and full volume.
		this.BlockMovedSource.pitch = 1f;
		this.BlockMovedSource.volume = 1f;
		this.delta = 0f;
		this.PlaySound((int)SoundFXnames.BuildSound, this.BlockBuildedSource, false, false, 0f);
	}

	/// <summary>
	/// Each move raises pitch by 0.1, lowers volume by popSoundVolumeDelta but not below
	/// popSoundVolumeTsreshold, and adds 0.4 to delta while delta is below 2. The clip plays only
	/// while delta is under moveSoundSpeedTsheshold. With a threshold of 1, three quick moves take
	/// delta to 0.4, 0.8 and 1.2, so the third and later moves stay silent until MoveSoundModifier
	/// drains delta.
	/// </summary>
	public void OnBlockMoved()
	{
		this.BlockMovedSource.pitch = this.BlockMovedSource.pitch + 0.1f;
		if (this.delta < 2f)
		{
			this.delta += 0.4f;
		}
		this.BlockMovedSource.volume -= this.popSoundVolumeDelta;
		if (this.BlockMovedSource.volume < this.popSoundVolumeTsreshold)
		{
			this.BlockMovedSource.volume = this.popSoundVolumeTsreshold;
		}
		if (this.delta < this.moveSoundSpeedTsheshold)
		{
			this.PlaySound((int)SoundFXnames.MoveSound, this.BlockMovedSource, false, false, 0f);
		}
		this.moveSoundModifGO.SetActive(true);
	}

	public void OnResourceCollected()
	{
		// Shares BlockMovedSource, so this clip plays at whatever pitch and volume recent moves
		// left.
		this.PlaySound(9, this.BlockMovedSource, false, false, 0f);
	}

	public void OnBlockForbidden(params object[] parameters)
	{
		// Applies the same reset as OnBlockbuilded but plays the forbidden clip on the build
		// source.
		this.BlockMovedSource.pitch = 1f;
		this.BlockMovedSource.volume = 1f;
		this.delta = 0f;
		this.PlaySound((int)SoundFXnames.ForbiddenSound, this.BlockBuildedSource, false, false, 0f);
	}

	public void OnRewardPieceFlow()
	{
	}

	private void onWindowOpened(object[] parameters)
	{
		// parameters[0] must be a WindowName; windows not listed fall back to the same clip as
		// Dialogue.
		switch ((WindowName)parameters[0])
		{
			case WindowName.Building:
				this.PlaySound(3, this.PopupOpeningSource, false, false, 0f);
				break;
			case WindowName.MarketPlace:
				this.PlaySound(4, this.PopupOpeningSource, false, false, 0f);
				break;
			case WindowName.RateUs:
				// RateUs also ducks the music for 2.5 s.
				this.PlaySound(11, this.PopupOpeningSource, false, true, 2.5f);
				break;
			case WindowName.Dialogue:
				this.PlaySound(10, this.PopupOpeningSource, false, false, 0f);
				break;
			case WindowName.Global:
				this.PlaySound(12, this.PopupOpeningSource, false, false, 0f);
				break;
			default:
				this.PlaySound(10, this.PopupOpeningSource, false, false, 0f);
				break;
		}
	}

	/// <summary>
	/// Muting stores the current volume in musicVolume and unmuting restores it. musicVolume starts
	/// at 0.6, which is the level used if music is turned on before it was ever muted.
	/// </summary>
	private void TurnMusic(bool value)
	{
		if (value)
		{
			this.MusicSource.volume = this.musicVolume;
		}
		else
		{
			this.musicVolume = this.MusicSource.volume;
			this.MusicSource.volume = 0f;
		}
	}

	/// <summary>
	/// Turning sound off deactivates the object holding the sources and cancels every pending
	/// Invoke on this component, which stops the music/silence loop. Turning it on restarts the
	/// music and the ambience track, index 1 of TracksArr.
	/// </summary>
	private void TurnSound(bool value)
	{
		this.sourcesRoot.SetActive(value);
		if (value)
		{
			this.PlayMusic();
			this.PlaySound(1, this.EnvironmentSource, false, false, 0f);
			return;
		}
		base.CancelInvoke();
	}

	private void PlayMusic()
	{
		this.PlaySound(0, this.MusicSource, false, false, 0f);
		// The silence is a random percentage of the track length. For example, with a 120 s track
		// and a draw of 30, quietLength is 30 / 100 * 120 = 36 s.
		this.quietLength = Rand.Next(this.MinQuietPercent, this.MaxQuietPercent) / 100f * this.musicLength;
		// After the track's length, KeepSilence waits quietLength and calls PlayMusic again,
		// looping until CancelInvoke.
		base.Invoke("KeepSilence", this.musicLength);
	}

	private void KeepSilence()
	{
		base.Invoke("PlayMusic", this.quietLength);
	}

	private void PlaySound(int index, AudioSource source, bool oneShot = false, bool mayFade = false, float fadeDuration = 0f)
	{
		// Nothing plays while sound is off in preferences, music included.
		if (this.prefs.SoundOff)
		{
			return;
		}
		AudioClip[] clips;
		// Music and environment sources take clips from TracksArr and every other source from
		// SoundFXClipArr, so an index is only meaningful with its array, and one out of range
		// throws.
		if (source == this.MusicSource || source == this.EnvironmentSource)
		{
			clips = this.TracksArr;
		}
		else
		{
			clips = this.SoundFXClipArr;
		}
		source.clip = clips[index];
		if (oneShot)
		{
			source.PlayOneShot(source.clip);
		}
		else
		{
			source.Play();
		}
		if (!mayFade)
		{
			return;
		}
		// Ducking is skipped when music is off, since its volume is already 0.
		if (this.prefs.MusicOff)
		{
			return;
		}
		this.fadeMusic(source, fadeDuration);
	}

	private void fadeMusic(AudioSource source, float duration = 0f)
	{
		this.fade(source, this.MusicSource, duration);
	}

	private void fade(AudioSource playedSource, AudioSource fadedSource, float duration = 0f)
	{
		// If the music is already ducked, its volume is first put back to the level saved before
		// that duck and the old tween and coroutine are stopped. This keeps overlapping ducks from
		// compounding and pushing the music lower each time.
		if (fadedSource == this.cachedSource)
		{
			this.cachedSource.volume = this.cachedVolume;
			LeanTween.cancel(this.tweenId);
			base.StopCoroutine(this.fadeCoroutine);
		}
		this.cachedSource = fadedSource;
		// The saved volume is the undimmed level that a later overlapping duck restores.
		this.cachedVolume = fadedSource.volume;
		this.fadeCoroutine = base.StartCoroutine(this.fadeC(playedSource, fadedSource, duration));
	}

	/// <summary>
	/// A duration of 0 means waiting for the played clip's full length. The faded source tweens
	/// down to 35% of its volume over FadeInTime and, after the wait, back up over FadeOutTime. For
	/// example, a music volume of 0.6 dips to 0.21 for the delivery jingle's 1.5 s.
	/// </summary>
	private IEnumerator fadeC(AudioSource playedSource, AudioSource fadedSource, float duration = 0f)
	{
		float _duration;
		if (duration == 0f)
		{
			_duration = playedSource.clip.length;
		}
		else
		{
			_duration = duration;
		}
		float normal = fadedSource.volume;
		float muted = fadedSource.volume * MuteRate;
		this.changeVolume(false, fadedSource, muted);
		yield return new WaitForSeconds(_duration);
		this.changeVolume(true, fadedSource, normal);
		yield break;
	}

	private void changeVolume(bool isUp, AudioSource source, float targetVolume)
	{
		// Only the latest tween id is kept, and it is the one that cancel acts on. Going up uses
		// FadeOutTime (0.4 s) and going down uses FadeInTime (0.3 s).
		this.tweenId = LeanTween.value(this.twGO, delegate (float f)
		{
			source.volume = f;
		}, source.volume, targetVolume, isUp ? FadeOutTime : FadeInTime).id;
	}

	private const float FadeInTime = 0.3f;

	private const float FadeOutTime = 0.4f;

	private const float MuteRate = 0.35f;

    /// <summary>
    /// Parent of the audio sources; TurnSound activates or deactivates it.
    /// </summary>
    [SerializeField] private GameObject sourcesRoot;

	private AudioSource cachedSource;

	/// <summary>
	/// Music volume before the current duck, restored if another duck starts.
	/// </summary>
	[SerializeField] private float cachedVolume;

	private int tweenId;

	private GameObject twGO;

	private Coroutine fadeCoroutine;

    /// <summary>
    /// Move sounds play only while delta is below this value.
    /// </summary>
    [SerializeField] private float moveSoundSpeedTsheshold;
    /// <summary>
    /// Lowest volume that repeated moves can push BlockMovedSource to.
    /// </summary>
    [SerializeField] private float popSoundVolumeTsreshold;
    /// <summary>
    /// Volume removed from BlockMovedSource on each move.
    /// </summary>
    [SerializeField] private float popSoundVolumeDelta;

	/// <summary>
	/// Set in Awake; MoveSoundModifier reads sources and delta through it.
	/// </summary>
	public static SoundController Instance;

	public AudioSource BlockMovedSource;

	public AudioSource BlockBuildedSource;

	public AudioSource TutorialGoalSource;

	public AudioSource PopupOpeningSource;

	public AudioSource MusicSource;

	public AudioSource EnvironmentSource;

	public AudioSource JingleSource;

	public AudioClip[] SoundFXClipArr;

	public AudioClip[] TracksArr;

	private GameObject moveSoundModifGO;

	private float musicLength;

	private float quietLength;

	public int MinQuietPercent;

	public int MaxQuietPercent;

	/// <summary>
	/// Level restored when music is turned on.
	/// </summary>
	private float musicVolume = 0.6f;

	public SoundFXnames FXname;

	/// <summary>
	/// Public so that MoveSoundModifier can drain it. It rises by 0.4 per move and is reset to 0 by
	/// a build or a forbidden placement.
	/// </summary>
	public float delta;
}
