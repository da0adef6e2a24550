/*
 * Keeps one persistent audio object that plays sound effects and switches background music between
 * menu and gameplay. Each effect method checks the player's sound setting, then fires its clip
 * with PlayOneShot on sfxSource so overlapping sounds do not cut each other off. Music changes are
 * Animator states, and the menuMusic flag lets a transition play only when the mode actually
 * changes.
 */
using UnityEngine;

public class MusicPlayer : MonoBehaviour {

	public AudioSource sfxSource;
	public AudioSource menuPlayer;
	public AudioSource gamePlayer;

	public AudioClip startButtonClick;
	public AudioClip buttonClick;
	public AudioClip wordToFindLetterTick;
	public AudioClip wordFound;
	public AudioClip bonusWordFound;
	public AudioClip blueLightning;
	public AudioClip violetLightning;
	public AudioClip manaPointAdded;

	public AudioClip enoughManaToCastSpell;
	public AudioClip spellClick;
	public AudioClip spellCast1;
	public AudioClip spellCast2;

	public AudioClip bonusLetterPlaced;
	public AudioClip scrollFire;
	public AudioClip minusLife;
	public AudioClip bonusConvertedToTime;

	public AudioClip[] letterNotes;

	/// <summary>
	/// Starts true, so the first PlayGameplayMusic call runs the menu-to-gameplay transition and
	/// repeated calls do nothing.
	/// </summary>
	private bool menuMusic = true;

	/// <summary>
	/// Set by the first instance to wake; until then Instance returns null.
	/// </summary>
	private static MusicPlayer instance;

	public static MusicPlayer Instance {
		get { return instance; }
	}

	public void PlayGameplayMusic () {
		if (!Singleton <PlayerStatsManager>.Instance.IsSoundEnabled ()) {
			return;
		}
		// With sound off the method returns before the flag changes, so a later call after sound
		// is enabled still runs the transition.
		if (menuMusic) {
			Animator anim = this.GetComponent<Animator>();
			anim.Play ("MusicFromMenuToGameplay");
			menuMusic = false;
		}
	}

	public void PlayMenuMusic () {
		if (!Singleton <PlayerStatsManager>.Instance.IsSoundEnabled ()) {
			return;
		}
		if (!menuMusic) {
			Animator anim = this.GetComponent<Animator>();
			anim.Play ("MusicFromGameplayToMenu");
			menuMusic = true;
		}
	}

	void Awake () {
		// A copy arriving with a later scene destroys its own GameObject, leaving the original and
		// its music untouched.
		if ((instance != null) && (instance != this)) {
			Destroy(gameObject);
			return;
		}
		instance = this;
		// Keeps the player alive across scene loads so music carries on through transitions.
		DontDestroyOnLoad(gameObject);
	}

	public void PlayNote (int length) {
		if (!Singleton <PlayerStatsManager>.Instance.IsSoundEnabled ()) {
			return;
		}
		if (letterNotes == null) {
			Debug.LogError ("MusicPlayer: no letters");
			return;
		}
		// The word length is used directly as the index, so notes for lengths up to 5 need at
		// least 6 clips; longer words log an error and stay silent.
		if (letterNotes.Length <= length) {
			Debug.LogError ("MusicPlayer: no note to play for word length " + length);
			return;
		}
		sfxSource.PlayOneShot (letterNotes [length]);
	}

	public void PlayBonusConvertedToTime () {
		if (!Singleton <PlayerStatsManager>.Instance.IsSoundEnabled ()) {
			return;
		}
		sfxSource.PlayOneShot (bonusConvertedToTime);
	}

	public void PlayMinusOneLife () {
		if (!Singleton <PlayerStatsManager>.Instance.IsSoundEnabled ()) {
			return;
		}
		sfxSource.PlayOneShot (minusLife);
	}

	public void PlayScrollFire () {
		if (!Singleton <PlayerStatsManager>.Instance.IsSoundEnabled ()) {
			return;
		}
		sfxSource.PlayOneShot (scrollFire);
	}

	public void PlayBonusLetterPlaced () {
		if (!Singleton <PlayerStatsManager>.Instance.IsSoundEnabled ()) {
			return;
		}
		sfxSource.PlayOneShot (bonusLetterPlaced);
	}

	public void PlaySpellCast1 () {
		if (!Singleton <PlayerStatsManager>.Instance.IsSoundEnabled ()) {
			return;
		}
		sfxSource.PlayOneShot (spellCast1);
	}

	public void PlaySpellCast2 () {
		if (!Singleton <PlayerStatsManager>.Instance.IsSoundEnabled ()) {
			return;
		}
		sfxSource.PlayOneShot (spellCast2);
	}

	public void PlaySpellClicked () {
		if (!Singleton <PlayerStatsManager>.Instance.IsSoundEnabled ()) {
			return;
		}
		sfxSource.PlayOneShot (spellClick);
	}

	public void PlayEnoughManaToCastSpell () {
		if (!Singleton <PlayerStatsManager>.Instance.IsSoundEnabled ()) {
			return;
		}
		sfxSource.PlayOneShot (enoughManaToCastSpell);
	}

	public void PlayManaPointAdded () {
		if (!Singleton <PlayerStatsManager>.Instance.IsSoundEnabled ()) {
			return;
		}
		sfxSource.PlayOneShot (manaPointAdded);
	}

	public void PlayWordFound () {
		if (!Singleton <PlayerStatsManager>.Instance.IsSoundEnabled ()) {
			return;
		}
		sfxSource.PlayOneShot (wordFound);
	}

	public void PlayBonusWordFound () {
		if (!Singleton <PlayerStatsManager>.Instance.IsSoundEnabled ()) {
			return;
		}
		sfxSource.PlayOneShot (bonusWordFound);
	}

	public void PlayBlueLightning () {
		if (!Singleton <PlayerStatsManager>.Instance.IsSoundEnabled ()) {
			return;
		}
		sfxSource.PlayOneShot (blueLightning);
	}

	public void PlayVioletLightning () {
		if (!Singleton <PlayerStatsManager>.Instance.IsSoundEnabled ()) {
			return;
		}
		sfxSource.PlayOneShot (violetLightning);
	}

	public void PlayWordToFindLetterTick () {
		if (!Singleton <PlayerStatsManager>.Instance.IsSoundEnabled ()) {
			return;
		}
		sfxSource.PlayOneShot (wordToFindLetterTick);
	}

	public void PlayButtonClick () {
		if (!Singleton <PlayerStatsManager>.Instance.IsSoundEnabled ()) {
			return;
		}
		sfxSource.PlayOneShot (buttonClick);
	}

	public void PlayStartButtonClick () {
		if (!Singleton <PlayerStatsManager>.Instance.IsSoundEnabled ()) {
			return;
		}
		// The start button click plays at 35% of the source volume.
		sfxSource.PlayOneShot (startButtonClick, 0.35f);
	}

	// turn sounds and music ON or OFF according to the sound setting
	public void InvalidateSoundSettings () {
		// Music transitions run through the Animator, so disabling it stops them along with
		// effects when sound is off; both music sources are disabled either way.
		bool soundsEnabled = Singleton<PlayerStatsManager>.Instance.IsSoundEnabled ();
		sfxSource.enabled = soundsEnabled;
		Animator anim = this.GetComponent<Animator>();
		anim.enabled = soundsEnabled;
		menuPlayer.enabled = false;
		gamePlayer.enabled = false;
	}

	// Use this for initialization
	void Start () {
		// Applied in Start, after Awake has settled which instance survives.
		InvalidateSoundSettings ();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
