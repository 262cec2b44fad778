/*
 * Holds one AudioSource per sound effect and music track on a single persistent GameObject, and
 * gives the rest of the game play, stop and fade calls through the static instance. Awake
 * registers the instance and keeps the object across scene loads. Start waits for
 * Global.prefsLoaded, and only then does LateStart build every source, so no play or volume call
 * works before that. Each source's volume is a master level (music or sound) multiplied by that
 * source's own inspector weight. Some sounds cycle through clip arrays, a few climb in pitch until
 * reset, and looping sounds can fade in or out through coroutines. Pause and unpause record which
 * long-running sources to start again.
 */
using UnityEngine;
using System.Collections;

public class SoundManager : MonoBehaviour {

    private const string eventName = "V8";
    /// <summary>
    /// Set in Awake and cleared in OnDestroy; callers reach every play method through it, and a
    /// second SoundManager's Awake would replace the first one here.
    /// </summary>
    public static SoundManager instance;

    /// <summary>
    /// Clips assigned in the inspector; LateStart gives most of them their own AudioSource, while
    /// policeSound has none and is swapped onto the horn source in bonus mode.
    /// </summary>
    public AudioClip menuMusic;
    public AudioClip buttonSound;
    public AudioClip hornSound;
    public AudioClip collisionSound;
    public AudioClip crashSound;
    public AudioClip doubleHornSound;
    public AudioClip policeSound;
    public AudioClip coinSound;
    public AudioClip coin2Sound;
    public AudioClip wheelSpinSound;
    public AudioClip helicopterLoop;
    public AudioClip radioFire;
    public AudioClip comboSound;
    public AudioClip empHit;
    public AudioClip empShoot;
    public AudioClip empShootBefore;
    public AudioClip policeSiren;
    public AudioClip speedCamera;
    public AudioClip coinCollectSound;
    public AudioClip fuelSound;
    public AudioClip letterSound;
    public AudioClip nitroStartSound;
    public AudioClip nitroEndSound;
    public AudioClip countingDown;
    public AudioClip oilSound;
    public AudioClip unlockPin;
    public AudioClip unlockTier;
    public AudioClip dailyReward;
    public AudioClip buyCar;
    public AudioClip freeCar;
    public AudioClip levelUp;
    public AudioClip objectiveCompleted;
    public AudioClip pinStar;
    public AudioClip star;
    public AudioClip playGame;
    public AudioClip playGame2;
    public AudioClip policeChase;
    public AudioClip achievement;
    public AudioClip levelUpSwish;
    public AudioClip levelUpReward;
    /// <summary>
    /// LateStart reads index 0 of all four arrays, so each must hold at least one clip, or
    /// LateStart throws before the later sources are created.
    /// </summary>
    public AudioClip[] gamePlayMusicAudioClips;
    public AudioClip[] overtakeSounds;
    public AudioClip[] sharpTurnSounds;
    public AudioClip[] policeRadio;

    /// <summary>
    /// When true, Update rewrites the source volumes every frame from the master levels and the
    /// weights below, so slider changes in the inspector are heard during play.
    /// </summary>
    public bool changeValues;
    /// <summary>
    /// Per-sound weights in 0..1, multiplied by the master music or sound level; e.g. soundVolume
    /// 0.8 and hornVolume 0.5 give the horn source 0.4.
    /// </summary>
    [Range(0, 1f)]
    public float menuVolume;
    [Range(0, 1f)]
    public float buttonVolume;
    [Range(0, 1f)]
    public float hornVolume;
    [Range(0, 1f)]
    public float collisionVolume;
    [Range(0, 1f)]
    public float crashVolume;
    [Range(0, 1f)]
    public float doubleHornVolume;
    [Range(0, 1f)]
    public float coinVolume;
    [Range(0, 1f)]
    public float gamePlayVolume;
    [Range(0, 1f)]
    public float overtakeVolume;
    [Range(0, 1f)]
    public float sharpTurnVolume;
    [Range(0, 1f)]
    public float coin2Volume;
    [Range(0, 1f)]
    public float wheelSpinVolume;
    [Range(0, 1f)]
    public float helicopterLoopVolume;
    [Range(0, 1f)]
    public float radioFireVolume;
    [Range(0, 1f)]
    public float comboSoundVolume;
    [Range(0, 1f)]
    public float empHitVolume;
    [Range(0, 1f)]
    public float empShootVolume;
    [Range(0, 1f)]
    public float empShootBeforeVolume;
    [Range(0, 1f)]
    public float policeSirenVolume;
    [Range(0, 1f)]
    public float speedCameraVolume;
    [Range(0, 1f)]
    public float coinCollectSoundVolume;
    [Range(0, 1f)]
    public float fuelSoundVolume;
    [Range(0, 1f)]
    public float letterSoundVolume;
    [Range(0, 1f)]
    public float policeRadioVolume;
    [Range(0, 1f)]
    public float nitroStartVolume;
    [Range(0, 1f)]
    public float nitroEndVolume;
    [Range(0, 1f)]
    public float countingDownVolume;
    [Range(0, 1f)]
    public float oilVolume;
    [Range(0, 1f)]
    public float unlockPinVolume;
    [Range(0, 1f)]
    public float unlockTierVolume;
    [Range(0, 1f)]
    public float dailyRewardVolume;
    [Range(0, 1f)]
    public float buyCarVolume;
    [Range(0, 1f)]
    public float freeCarVolume;
    [Range(0, 1f)]
    public float levelUpVolume;
    [Range(0, 1f)]
    public float levelUpSwishVolume;
    [Range(0, 1f)]
    public float levelUpRewardVolume;
    [Range(0, 1f)]
    public float objectiveCompletedVolume;
    [Range(0, 1f)]
    public float pinStarVolume;
    [Range(0, 1f)]
    public float starVolume;
    [Range(0, 1f)]
    public float playGameVolume;
    [Range(0, 1f)]
    public float playGame2Volume;
    [Range(0, 1f)]
    public float policeChaseVolume;
    [Range(0, 1f)]
    public float achievementVolume;

    /// <summary>
    /// Created by AddComponent in LateStart and null until then; most keep one clip, but the horn,
    /// overtake, sharp-turn, police radio and game music sources get their clip replaced before
    /// playing.
    /// </summary>
    private AudioSource menuMusicSource;
    private AudioSource buttonSoundSource;
    private AudioSource hornAudioSource;
    private AudioSource collisionAudioSource;
    private AudioSource crashAudioSource;
    private AudioSource doubleHornAudioSource;
    private AudioSource overtakeAudioSource;
    private AudioSource sharpTurnAudioSource;
    private AudioSource coinAudioSource;
    private AudioSource gameMusicSource;
    private AudioSource coin2AudioSource;
    private AudioSource wheelSpinSource;
    private AudioSource helicopterLoopSource;
    private AudioSource radioFireSource;
    private AudioSource comboSoundSource;
    private AudioSource empHitSource;
    private AudioSource empShootSource;
    private AudioSource empShootBeforeSource;
    private AudioSource policeSirenSource;
    private AudioSource speedCameraSource;
    private AudioSource coinCollectSoundSource;
    private AudioSource fuelSoundSource;
    private AudioSource letterSoundSource;
    private AudioSource policeRadioSource;
    private AudioSource nitroStartSource;
    private AudioSource nitroEndSource;
    private AudioSource countingDownSource;
    private AudioSource oilSource;
    private AudioSource unlockPinSource;
    private AudioSource unlockTierSource;
    private AudioSource dailyRewardSource;
    private AudioSource buyCarSource;
    private AudioSource freeCarSource;
    private AudioSource levelUpSource;
    private AudioSource objectiveCompletedSource;
    private AudioSource pinStarSource;
    private AudioSource starSource;
    private AudioSource playGameSource;
    private AudioSource playGame2Source;
    private AudioSource policeChaseSource;
    private AudioSource achievementSource;
    private AudioSource levelUpSwishSource;
    private AudioSource levelUpRewardSource;

    /// <summary>
    /// Shuffled list of indices into policeRadio, sized in LateStart and filled by SetRadioOrder;
    /// the PoliceRadio loop walks it in order.
    /// </summary>
    private int[] radioOrder;

    /// <summary>
    /// Round-robin counters: gamePlayMusicIndex gets a random start in LateStart and is
    /// post-incremented, while the other two start at -1 and are pre-incremented so their first
    /// clip is index 0.
    /// </summary>
    private int gamePlayMusicIndex = -1;
    private int overtakeSoundIndex = -1;
    private int sharpTurnSoundIndex = -1;
    /// <summary>
    /// Master levels last applied by SetMusicVolume and SetSoundVolume; the fades, Update and
    /// GameUnpause rebuild source volumes from them.
    /// </summary>
    private float musicVolume;
    private float soundVolume;
    /// <summary>
    /// Pitches read right after the sources are made, used by the reset methods to undo the 0.2
    /// steps added per play.
    /// </summary>
    private float comboStartPitch;
    private float pinStarPitch;
    private float starPitch;
    /// <summary>
    /// 0 or 1, choosing which of the two play-game clips PlayPlayGame uses next.
    /// </summary>
    private int playGameNr;
    /// <summary>
    /// Written by GamePause to record which sources it paused, and read by GameUnpause to decide
    /// which to start again.
    /// </summary>
    private bool isNitroEndSource;
    private bool isNitroStartSource;
    private bool isPoliceSiren;
    private bool isHelicopter;


    private void Awake() {
        instance = this;
        // Keeps the object, and with it every AudioSource later added to it, alive across scene
        // loads.
        DontDestroyOnLoad(gameObject);
    }

    void OnDestroy () {
        // Clearing the static reference makes later callers find null here instead of this object.
        instance = null;
        //global leak destroy:
        Destroy (gameObject.GetComponent<Rigidbody> ());
        Destroy (gameObject.GetComponent<Collider> ());
        Destroy (gameObject);
        Destroy(this);
    }

	void Start(){
		// Setup is deferred because the saved volume preferences may not be loaded yet when Start
		// runs.
		StartCoroutine ("WaitForLoader");
	}

	IEnumerator WaitForLoader(){
		// Polls once per frame; if prefsLoaded never becomes true, no AudioSource is ever created.
		while (!Global.prefsLoaded) {
			yield return null;
		}
		// LateStart is reached only after the loop ends, so it always reads loaded preferences.
		Invoke ("LateStart", 0.0f);
	}

    /// <summary>
    /// Creates every source on this GameObject, then applies volumes and records the starting
    /// pitches; all the play methods below depend on this having run.
    /// </summary>
    void LateStart(){
		musicVolume = PrefsManager.prefsContainer.musicValue;
        soundVolume = PrefsManager.prefsContainer.soundValue;
		
        // Loop is true only for the menu music, horn, helicopter, police siren and game music
        // sources, the sounds that run until something stops them.
        menuMusicSource = gameObject.AddComponent<AudioSource>();
        menuMusicSource.clip = menuMusic;
        menuMusicSource.loop = true;

        buttonSoundSource = gameObject.AddComponent<AudioSource>();
        buttonSoundSource.clip = buttonSound;
        buttonSoundSource.loop = false;

        hornAudioSource = gameObject.AddComponent<AudioSource>();
        hornAudioSource.clip = hornSound;
        hornAudioSource.loop = true;

        collisionAudioSource = gameObject.AddComponent<AudioSource>();
        collisionAudioSource.clip = collisionSound;
        collisionAudioSource.loop = false;

        crashAudioSource = gameObject.AddComponent<AudioSource>();
        crashAudioSource.clip = crashSound;
        crashAudioSource.loop = false;

        doubleHornAudioSource = gameObject.AddComponent<AudioSource>();
        doubleHornAudioSource.clip = doubleHornSound;
        doubleHornAudioSource.loop = false;


        overtakeAudioSource = gameObject.AddComponent<AudioSource>();
        // PlayOvertakeSound and PlaySharpTurnSound replace this clip before each play, so here
        // only a non-empty array matters.
        overtakeAudioSource.clip = overtakeSounds[0];
        overtakeAudioSource.loop = false;
        sharpTurnAudioSource = gameObject.AddComponent<AudioSource>();
        sharpTurnAudioSource.clip = sharpTurnSounds[0];
        sharpTurnAudioSource.loop = false;


        coinAudioSource = gameObject.AddComponent<AudioSource>();
        coinAudioSource.clip = coinSound;
        coinAudioSource.loop = false;


        coin2AudioSource = gameObject.AddComponent<AudioSource>();
        coin2AudioSource.clip = coin2Sound;
        coin2AudioSource.loop = false;


        helicopterLoopSource = gameObject.AddComponent<AudioSource>();
        helicopterLoopSource.clip = helicopterLoop;
        helicopterLoopSource.loop = true;

        radioFireSource = gameObject.AddComponent<AudioSource>();
        radioFireSource.clip = radioFire;
        radioFireSource.loop = false;

        comboSoundSource = gameObject.AddComponent<AudioSource>();
        comboSoundSource.clip = comboSound;
        comboSoundSource.loop = false;

        empHitSource = gameObject.AddComponent<AudioSource>();
        empHitSource.clip = empHit;
        empHitSource.loop = false;

        empShootSource = gameObject.AddComponent<AudioSource>();
        empShootSource.clip = empShoot;
        empShootSource.loop = false;

        empShootBeforeSource = gameObject.AddComponent<AudioSource>();
        empShootBeforeSource.clip = empShootBefore;
        empShootBeforeSource.loop = false;

        policeSirenSource = gameObject.AddComponent<AudioSource>();
        policeSirenSource.clip = policeSiren;
        policeSirenSource.loop = true;

        speedCameraSource = gameObject.AddComponent<AudioSource>();
        speedCameraSource.clip = speedCamera;
        speedCameraSource.loop = false;

        coinCollectSoundSource = gameObject.AddComponent<AudioSource>();
        coinCollectSoundSource.clip = coinCollectSound;
        coinCollectSoundSource.loop = false;

        fuelSoundSource = gameObject.AddComponent<AudioSource>();
        fuelSoundSource.clip = fuelSound;
        fuelSoundSource.loop = false;

        letterSoundSource = gameObject.AddComponent<AudioSource>();
        letterSoundSource.clip = letterSound;
        letterSoundSource.loop = false;

        policeRadioSource = gameObject.AddComponent<AudioSource>();
        policeRadioSource.clip = policeRadio[0];
        policeRadioSource.loop = false;
        // Sized to match policeRadio, so SetRadioOrder can write one entry per radio clip.
        radioOrder = new int[policeRadio.Length];

        nitroStartSource = gameObject.AddComponent<AudioSource>();
        nitroStartSource.clip = nitroStartSound;
        nitroStartSource.loop = false;

        nitroEndSource = gameObject.AddComponent<AudioSource>();
        nitroEndSource.clip = nitroEndSound;
        nitroEndSource.loop = false;


        countingDownSource = gameObject.AddComponent<AudioSource>();
        countingDownSource.clip = countingDown;
        countingDownSource.loop = false;

        oilSource = gameObject.AddComponent<AudioSource>();
        oilSource.clip = oilSound;
        oilSource.loop = false;

        unlockPinSource = gameObject.AddComponent<AudioSource>();
        unlockPinSource.clip = unlockPin;
        unlockPinSource.loop = false;

        unlockTierSource = gameObject.AddComponent<AudioSource>();
        unlockTierSource.clip = unlockTier;
        unlockTierSource.loop = false;

        dailyRewardSource = gameObject.AddComponent<AudioSource>();
        dailyRewardSource.clip = dailyReward;
        dailyRewardSource.loop = false;

        buyCarSource = gameObject.AddComponent<AudioSource>();
        buyCarSource.clip = buyCar;
        buyCarSource.loop = false;

        freeCarSource = gameObject.AddComponent<AudioSource>();
        freeCarSource.clip = freeCar;
        freeCarSource.loop = false;

        levelUpSource = gameObject.AddComponent<AudioSource>();
        levelUpSource.clip = levelUp;
        levelUpSource.loop = false;

        objectiveCompletedSource = gameObject.AddComponent<AudioSource>();
        objectiveCompletedSource.clip = objectiveCompleted;
        objectiveCompletedSource.loop = false;

		pinStarSource = gameObject.AddComponent<AudioSource>();
        pinStarSource.clip = pinStar;
        pinStarSource.loop = false;

        starSource = gameObject.AddComponent<AudioSource>();
        starSource.clip = star;
        starSource.loop = false;

        playGameSource = gameObject.AddComponent<AudioSource>();
        playGameSource.clip = playGame;
        playGameSource.loop = false;

        playGame2Source = gameObject.AddComponent<AudioSource>();
        playGame2Source.clip = playGame2;
        playGame2Source.loop = false;

        policeChaseSource = gameObject.AddComponent<AudioSource>();
        policeChaseSource.clip = policeChase;
        policeChaseSource.loop = false;

        achievementSource = gameObject.AddComponent<AudioSource>();
        achievementSource.clip = achievement;
        achievementSource.loop = false;

        levelUpSwishSource = gameObject.AddComponent<AudioSource>();
        levelUpSwishSource.clip = levelUpSwish;
        levelUpSwishSource.loop = false;

        levelUpRewardSource = gameObject.AddComponent<AudioSource>();
        levelUpRewardSource.clip = levelUpReward;
        levelUpRewardSource.loop = false;

       
        // Random.Range with int arguments leaves out the upper bound, so the start is a valid
        // index; with 3 clips it is 0, 1 or 2.
        gamePlayMusicIndex = Random.Range(0, gamePlayMusicAudioClips.Length);
        gameMusicSource = gameObject.AddComponent<AudioSource>();
        // PlayGamePlayMusic sets the clip from the index before each play.
        gameMusicSource.clip = gamePlayMusicAudioClips[0];
        gameMusicSource.loop = true;

        wheelSpinSource = gameObject.AddComponent<AudioSource>();
        wheelSpinSource.clip = wheelSpinSound;
        wheelSpinSource.loop = false;

        
        // Volumes are applied only now because both setters write to every source, and all of them
        // must already exist.
        SetMusicVolume(PrefsManager.prefsContainer.musicValue);
        SetSoundVolume(PrefsManager.prefsContainer.soundValue);

        // Read after creation, so these hold each source's default pitch, which the reset methods
        // go back to.
        comboStartPitch = comboSoundSource.pitch;
		pinStarPitch = pinStarSource.pitch;
		starPitch = starSource.pitch;

    }

    /// <summary>
    /// Stores the master sound level and multiplies it into every effect source; the two music
    /// sources are left to SetMusicVolume.
    /// </summary>
    public void SetSoundVolume(float volume) {
        soundVolume = volume;

        buttonSoundSource.volume = soundVolume * buttonVolume;
        hornAudioSource.volume = soundVolume * hornVolume;
        collisionAudioSource.volume = soundVolume * collisionVolume;
        crashAudioSource.volume = soundVolume * crashVolume;
        doubleHornAudioSource.volume = soundVolume * doubleHornVolume;
        overtakeAudioSource.volume = soundVolume * overtakeVolume;
        sharpTurnAudioSource.volume = soundVolume * sharpTurnVolume;
        coinAudioSource.volume = soundVolume * coinVolume;
        coin2AudioSource.volume = soundVolume * coin2Volume;
        // wheelSpinSource is set here but not in Update, so only this method changes its volume.
        wheelSpinSource.volume = soundVolume * wheelSpinVolume;
        helicopterLoopSource.volume = soundVolume * helicopterLoopVolume;
        radioFireSource.volume = soundVolume * radioFireVolume;
        comboSoundSource.volume = soundVolume * comboSoundVolume;
        empHitSource.volume = soundVolume * empHitVolume;
        empShootSource.volume = soundVolume * empShootVolume;
        empShootBeforeSource.volume = soundVolume * empShootBeforeVolume;
        policeSirenSource.volume = soundVolume * policeSirenVolume;
        speedCameraSource.volume = soundVolume * speedCameraVolume;
        coinCollectSoundSource.volume = soundVolume * coinCollectSoundVolume;
        fuelSoundSource.volume = soundVolume * fuelSoundVolume;
        letterSoundSource.volume = soundVolume * letterSoundVolume;
        policeRadioSource.volume = soundVolume * policeRadioVolume;
        nitroStartSource.volume = soundVolume * nitroStartVolume;
        nitroEndSource.volume = soundVolume * nitroEndVolume;
        countingDownSource.volume = soundVolume * countingDownVolume;
        oilSource.volume = soundVolume * oilVolume;
        unlockPinSource.volume = soundVolume * unlockPinVolume;
        unlockTierSource.volume = soundVolume * unlockTierVolume;
        dailyRewardSource.volume = soundVolume * dailyRewardVolume;
        buyCarSource.volume = soundVolume * buyCarVolume;
        freeCarSource.volume = soundVolume * freeCarVolume;
        levelUpSource.volume = soundVolume * levelUpVolume;
        objectiveCompletedSource.volume = soundVolume * objectiveCompletedVolume;
        pinStarSource.volume = soundVolume * pinStarVolume;
        starSource.volume = soundVolume * starVolume;
        playGameSource.volume = soundVolume * playGameVolume;
        playGame2Source.volume = soundVolume * playGame2Volume;
        policeChaseSource.volume = soundVolume * policeChaseVolume;
        achievementSource.volume = soundVolume * achievementVolume;
        levelUpSwishSource.volume = soundVolume * levelUpSwishVolume;
        levelUpRewardSource.volume = soundVolume * levelUpRewardVolume;

    }

    /// <summary>
    /// Only the two music sources follow this level; e.g. musicVolume 0.5 and gamePlayVolume 0.6
    /// give game music 0.3.
    /// </summary>
    public void SetMusicVolume(float volume) {
        musicVolume = volume;
        menuMusicSource.volume = musicVolume * menuVolume;
        gameMusicSource.volume = musicVolume * gamePlayVolume;
    }

    void Update () {
        // While the flag is set this runs every frame, so it also overrides fade ramps and the
        // halved game music volume set by GamePause.
        if(changeValues) {
            menuMusicSource.volume = musicVolume * menuVolume;

            buttonSoundSource.volume = soundVolume * buttonVolume;
            hornAudioSource.volume = soundVolume * hornVolume;
            collisionAudioSource.volume = soundVolume * collisionVolume;
            crashAudioSource.volume = soundVolume * crashVolume;
            doubleHornAudioSource.volume = soundVolume * doubleHornVolume;
            overtakeAudioSource.volume = soundVolume * overtakeVolume;
            sharpTurnAudioSource.volume = soundVolume * sharpTurnVolume;
            coinAudioSource.volume = soundVolume * coinVolume;
			gameMusicSource.volume = musicVolume * gamePlayVolume;
            coin2AudioSource.volume = soundVolume * coin2Volume;
            helicopterLoopSource.volume = soundVolume * helicopterLoopVolume;
            radioFireSource.volume = soundVolume * radioFireVolume;
            comboSoundSource.volume = soundVolume * comboSoundVolume;
            empHitSource.volume = soundVolume * empHitVolume;
            empShootSource.volume = soundVolume * empShootVolume;
            empShootBeforeSource.volume = soundVolume * empShootBeforeVolume;
            policeSirenSource.volume = soundVolume * policeSirenVolume;
            speedCameraSource.volume = soundVolume * speedCameraVolume;
            coinCollectSoundSource.volume = soundVolume * coinCollectSoundVolume;
            fuelSoundSource.volume = soundVolume * fuelSoundVolume;
            letterSoundSource.volume = soundVolume * letterSoundVolume;
            policeRadioSource.volume = soundVolume * policeRadioVolume;
            nitroStartSource.volume = soundVolume * nitroStartVolume;
            nitroEndSource.volume = soundVolume * nitroEndVolume;
            countingDownSource.volume = soundVolume * countingDownVolume;
            oilSource.volume = soundVolume * oilVolume;
            unlockPinSource.volume = soundVolume * unlockPinVolume;
            unlockTierSource.volume = soundVolume * unlockTierVolume;
            dailyRewardSource.volume = soundVolume * dailyRewardVolume;
            buyCarSource.volume = soundVolume * buyCarVolume;
            freeCarSource.volume = soundVolume * freeCarVolume;
            levelUpSource.volume = soundVolume * levelUpVolume;
            objectiveCompletedSource.volume = soundVolume * objectiveCompletedVolume;
			pinStarSource.volume = soundVolume * pinStarVolume;
            starSource.volume = soundVolume * starVolume;
            playGameSource.volume = soundVolume * playGameVolume;
            playGame2Source.volume = soundVolume * playGame2Volume;
            policeChaseSource.volume = soundVolume * policeChaseVolume;
            achievementSource.volume = soundVolume * achievementVolume;
            levelUpSwishSource.volume = soundVolume * levelUpSwishVolume;
            levelUpRewardSource.volume = soundVolume * levelUpRewardVolume;
        }
    }

    public void PlayMenuMusic() {
        // Checked so a repeat call does not restart the looping track from its beginning.
        if (!menuMusicSource.isPlaying) {
            menuMusicSource.Play();
        }
    }

    public void StopMenuMusic() {
        // The null check lets this be called before LateStart has created the source.
        if (menuMusicSource != null) {
            menuMusicSource.Stop();
        }
    }

    public void PlayGamePlayMusic() {
        // Game music starts only while menu music is silent, so callers must stop the menu music
        // first, or this call does nothing.
        if (!menuMusicSource.isPlaying) {
            // Uses the current index and then advances it; with 3 clips and a random start of 2,
            // successive calls play tracks 2, 0, 1, 2.
            gameMusicSource.clip = gamePlayMusicAudioClips[gamePlayMusicIndex++ % gamePlayMusicAudioClips.Length];
            gameMusicSource.Play();
        }
    }

    public void StopGamePlayMusic() {
        gameMusicSource.Stop();
    }

    /// <summary>
    /// Play restarts the source, so quick repeated clicks cut the previous click short.
    /// </summary>
    public void PlayButtonSound() {
        buttonSoundSource.Play();
    }

	public void PlayCollisionSound() {
		collisionAudioSource.Play ();
	}

	public void PlayHornSound() {
        // In bonus mode the looping horn source plays policeSound in place of the horn clip.
        if (Global.playModeType != Global.PlayModeType.bonus) {
            hornAudioSource.clip = hornSound;
        }
        else {
            hornAudioSource.clip = policeSound;
        }
		// Rewinds so each press starts the clip from its beginning; the source then loops until
		// StopHornSound.
		hornAudioSource.time = 0;
        hornAudioSource.Play();
    }

    public void StopHornSound() {
        hornAudioSource.Stop();
    }

    public void PlayCrashSound() {
        crashAudioSource.Play();
    }

    public void PlayDoubleHornSound() {
        doubleHornAudioSource.Play();
    }

    public void PlayOvertakeSound(){
        // Pre-incrementing from -1 makes the first call use index 0; Play restarts the source, so
        // a new overtake cuts off the previous one.
        overtakeAudioSource.clip = overtakeSounds[++overtakeSoundIndex % overtakeSounds.Length];
        overtakeAudioSource.Play();
    }

    public void PlaySharpTurnSound() {
        // Unlike overtakes, a sharp turn is ignored while the last one still plays, and the index
        // advances only when a clip actually starts.
        if (!sharpTurnAudioSource.isPlaying) {
            sharpTurnAudioSource.clip = sharpTurnSounds[++sharpTurnSoundIndex % sharpTurnSounds.Length];
            sharpTurnAudioSource.Play();
        }
    }


	public void PlayCoinSound() {
		coinAudioSource.Play ();
	}

    public void PlayCoin2Sound() {
        coin2AudioSource.Play();
    }

	/// <summary>
	/// Returns the coin clip's own length in seconds, read from the clip rather than from its
	/// source.
	/// </summary>
	public float GetCoinSoundLength(){
		return coinSound.length;
	}

    public void PlayWheelSpinSound() {
        wheelSpinSource.Play();
    }

    /// <summary>
    /// Ramps from 0 up to helicopterLoopVolume * soundVolume in steps of 0.01, each waiting at
    /// least 0.01 s and at least one frame; a target of 0.5 takes 50 steps, so the fade length
    /// depends on frame rate.
    /// </summary>
    public IEnumerator PlayOnFadeHelicopterLoop() {
        helicopterLoopSource.volume = 0;
        helicopterLoopSource.Play();

        while (helicopterLoopSource.volume < helicopterLoopVolume * soundVolume) {
            helicopterLoopSource.volume += 0.01f;
            yield return new WaitForSeconds(0.01f);
        }

        // The last step can overshoot the target, so the volume is snapped to the exact value.
        helicopterLoopSource.volume = helicopterLoopVolume * soundVolume;
        yield return null;
    }

    public IEnumerator StopOnFadeHelicopterLoop() {
        // Saves the level from before the fade so the source is back at its normal volume for the
        // next play after it stops.
        float oldVolume = helicopterLoopSource.volume;

        while (helicopterLoopSource.volume > 0) {
            helicopterLoopSource.volume -= 0.01f;
            yield return new WaitForSeconds(0.01f);
        }

        // Forces exactly 0 before stopping, then restores the saved level while the source is
        // silent.
        helicopterLoopSource.volume = 0;
        helicopterLoopSource.Stop();
        helicopterLoopSource.volume = oldVolume;
        yield return null;
    }

    public void PlayHelicopterLoop(bool fade) {
        if (fade) {
            // Started by name so it can be stopped by name; unlike the siren and nitro methods,
            // this one does not stop a running fade-out first.
            StartCoroutine("PlayOnFadeHelicopterLoop");
        } else {
            helicopterLoopSource.Play();
        }
    }

    public void StopHelicopterLoop(bool fade) {
        if (fade) {
            StartCoroutine("StopOnFadeHelicopterLoop");
        } else {
            helicopterLoopSource.Stop();
        }
    }

    public void PlayRadioFire(float delay) {
        // Goes through PlayDelayed, so the sound plays only if police mode is on once the delay
        // has passed.
        StartCoroutine(PlayDelayed(radioFireSource, delay));
    }

    public void PlayCombo() {
        comboSoundSource.Play();
        // The pitch rises 0.2 per call so repeated combos climb; from a default of 1 the source's
        // pitch is 1.2, 1.4, 1.6 after three calls, until ResetComboPitch.
        comboSoundSource.pitch += 0.2f;
    }

    public void ResetComboPitch() {
        comboSoundSource.pitch = comboStartPitch;
    }

    public void PlayEmpHit() {
        empHitSource.Play();
    }

    public void PlayEmpShoot(float delay) {
        StartCoroutine(PlayDelayed(empShootSource, delay));
    }

    public void PlayEmpShootBefore(float delay) {
        StartCoroutine(PlayDelayed(empShootBeforeSource, delay));
    }

    /// <summary>
    /// Waits out the delay, then plays only in police mode, checking again every 0.1 s while
    /// GameInterface reports counting; if police mode is off at that point, the sound is dropped
    /// and not retried.
    /// </summary>
    IEnumerator PlayDelayed(AudioSource audioSource, float delay) {
        yield return new WaitForSeconds(delay);

        if (GameController.instance.policeMode) {
            while (GameInterface.instance.counting) {
                yield return new WaitForSeconds(0.1f);
            }

            audioSource.Play();
        }
    }

    public void PlayPoliceSiren(bool fade) {
        // Both fade coroutines are stopped first so a fade-in and a fade-out never step the same
        // volume at once; stopping by name works because they are started by name.
        StopCoroutine("PlayOnFadePoliceSiren");
        StopCoroutine("StopOnFadePoliceSiren");

        if (fade) {
            StartCoroutine("PlayOnFadePoliceSiren");
        } else {
            policeSirenSource.Play();
        }
    }

    public void StopPoliceSiren(bool fade) {
        StopCoroutine("PlayOnFadePoliceSiren");
        StopCoroutine("StopOnFadePoliceSiren");

        if (fade) {
            StartCoroutine("StopOnFadePoliceSiren");
        } else {
            policeSirenSource.Stop();
        }
    }

    /// <summary>
    /// Same ramp as the helicopter fade-in, aiming at policeSirenVolume * soundVolume.
    /// </summary>
    public IEnumerator PlayOnFadePoliceSiren() {
        policeSirenSource.volume = 0;
        policeSirenSource.Play();

        while (policeSirenSource.volume < policeSirenVolume * soundVolume) {
            policeSirenSource.volume += 0.01f;
            yield return new WaitForSeconds(0.01f);
        }

        policeSirenSource.volume = policeSirenVolume * soundVolume;
        yield return null;
    }

    public IEnumerator StopOnFadePoliceSiren() {
        // If a fade-in was cut short by StopPoliceSiren, this saves the partly raised level, which
        // then stays as the siren's volume for later plays without fading until a volume setter
        // runs.
        float oldVolume = policeSirenSource.volume;

        while (policeSirenSource.volume > 0) {
            policeSirenSource.volume -= 0.01f;
            yield return new WaitForSeconds(0.01f);
        }

        policeSirenSource.volume = 0;
        policeSirenSource.Stop();
        policeSirenSource.volume = oldVolume;
        yield return null;
    }

    public void PlaySpeedCamera() {
        speedCameraSource.Play();
    }

    public void PlayCoinCollectSound() {
        // PlayOneShot does not cut off an earlier instance, so rapid coin pickups overlap instead
        // of restarting one another.
        coinCollectSoundSource.PlayOneShot(coinCollectSoundSource.clip);
    }

    public void PlayFuelSound() {
        fuelSoundSource.Play();
    }

    public void PlayLetterSound() {
        letterSoundSource.Play();
    }

    public void PlayOilSound() {
        oilSource.PlayOneShot(oilSource.clip);
    }

    public void PlayUnlockPinSound() {
        // The unlock, reward, level-up, objective and achievement sounds all use PlayOneShot too,
        // so repeated triggers layer rather than restart.
        unlockPinSource.PlayOneShot(unlockPinSource.clip);
    }

    public void PlayUnlockTierSound() {
        unlockTierSource.PlayOneShot(unlockTierSource.clip);
    }

    public void PlayDailyRewardSound() {
        dailyRewardSource.PlayOneShot(dailyRewardSource.clip);
    }

    public void PlayBuyCarSound() {
        buyCarSource.PlayOneShot(buyCarSource.clip);
    }

    public void PlayFreeCarSound() {
        freeCarSource.PlayOneShot(freeCarSource.clip);
    }

    public void PlayLevelUpSound() {
        levelUpSource.PlayOneShot(levelUpSource.clip);
    }

    public void PlayLevelUpSwishSound() {
        levelUpSwishSource.PlayOneShot(levelUpSwishSource.clip);
    }

    public void PlayLevelUpRewardSound() {
        levelUpRewardSource.PlayOneShot(levelUpRewardSource.clip);
    }

    public void PlayObjectiveCompletedSound() {
        objectiveCompletedSource.PlayOneShot(objectiveCompletedSource.clip);
    }

    public void PlayAchievementSound() {
        achievementSource.PlayOneShot(achievementSource.clip);
    }

	public void PlayPinStar() {
		pinStarSource.Play ();
		// Same rising-pitch pattern as PlayCombo, undone by ResetPinStarPitch.
		pinStarSource.pitch += 0.2f;
	}

	public void ResetPinStarPitch() {
		pinStarSource.pitch = pinStarPitch;
	}

	public void PlayStar() {
        // The clip goes through PlayOneShot, so stars can overlap, and the pitch still climbs by
        // 0.2 per call until ResetStarPitch.
        starSource.PlayOneShot(starSource.clip);
		starSource.pitch += 0.2f;
	}

	public void ResetStarPitch() {
		starSource.pitch = starPitch;
	}

    public void PlayPlayGame() {
        // Alternates the two clips: calls go playGame, playGame2, playGame, and so on, because the
        // counter wraps from 2 back to 0.
        switch (playGameNr) {
            case 0:
                playGameSource.PlayOneShot(playGameSource.clip);
                break;
            case 1:
                playGame2Source.PlayOneShot(playGame2Source.clip);
                break;
        }

        ++playGameNr;

        if (playGameNr > 1) {
            playGameNr = 0;
        }
    }

    public void PlayPoliceChase() {
        policeChaseSource.PlayOneShot(policeChaseSource.clip);
    }

    public void PlayNitroStart(bool fade) {
        // As with the siren, any running nitro-start fade is stopped before a new one begins or
        // the sound stops.
        StopCoroutine("PlayOnFadeNitroStart");
        StopCoroutine("StopOnFadeNitroStart");

        if (fade) {
            StartCoroutine("PlayOnFadeNitroStart");
        } else {
            nitroStartSource.Play();
        }
    }

    public void StopNitroStart(bool fade) {
        StopCoroutine("PlayOnFadeNitroStart");
        StopCoroutine("StopOnFadeNitroStart");

        if (fade) {
            StartCoroutine("StopOnFadeNitroStart");
        } else {
            nitroStartSource.Stop();
        }
    }

    public IEnumerator PlayOnFadeNitroStart() {
        nitroStartSource.volume = 0;
        nitroStartSource.Play();

        while (nitroStartSource.volume < nitroStartVolume * soundVolume) {
            nitroStartSource.volume += 0.01f;
            yield return new WaitForSeconds(0.01f);
        }

        nitroStartSource.volume = nitroStartVolume * soundVolume;
        yield return null;
    }

    public IEnumerator StopOnFadeNitroStart() {
        float oldVolume = nitroStartSource.volume;

        while (nitroStartSource.volume > 0) {
            nitroStartSource.volume -= 0.01f;
            yield return new WaitForSeconds(0.01f);
        }

        nitroStartSource.volume = 0;
        nitroStartSource.Stop();
        nitroStartSource.volume = oldVolume;
        yield return null;
    }

    public void PlayNitroEnd(bool fade) {
        // Same stop-both-fades rule for the nitro-end source.
        StopCoroutine("PlayOnFadeNitroEnd");
        StopCoroutine("StopOnFadeNitroEnd");

        if (fade) {
            StartCoroutine("PlayOnFadeNitroEnd");
        } else {
            nitroEndSource.Play();
        }
    }

    public void StopNitroEnd(bool fade) {
        StopCoroutine("PlayOnFadeNitroEnd");
        StopCoroutine("StopOnFadeNitroEnd");

        if (fade) {
            StartCoroutine("StopOnFadeNitroEnd");
        } else {
            nitroEndSource.Stop();
        }
    }

    public IEnumerator PlayOnFadeNitroEnd() {
        nitroEndSource.volume = 0;
        nitroEndSource.Play();

        while (nitroEndSource.volume < nitroEndVolume * soundVolume) {
            nitroEndSource.volume += 0.01f;
            yield return new WaitForSeconds(0.01f);
        }

        nitroEndSource.volume = nitroEndVolume * soundVolume;
        yield return null;
    }

    public IEnumerator StopOnFadeNitroEnd() {
        float oldVolume = nitroEndSource.volume;

        while (nitroEndSource.volume > 0) {
            nitroEndSource.volume -= 0.01f;
            yield return new WaitForSeconds(0.01f);
        }

        nitroEndSource.volume = 0;
        nitroEndSource.Stop();
        nitroEndSource.volume = oldVolume;
        yield return null;
    }

    public void PlayCountingSound() {
        countingDownSource.PlayOneShot(countingDownSource.clip);
    }

    public void PlayPoliceRadio() {
        // Reshuffles first, so each radio session plays the clips in a new order.
        SetRadioOrder();

        StartCoroutine("PoliceRadio");
    }

    public void StopPoliceRadio() {
        // The loop never ends on its own; stopping it prevents later clips, while a clip already
        // playing runs to its end.
        StopCoroutine("PoliceRadio");
    }

    IEnumerator PoliceRadio() {
        int nr = 0;

        while (true) {
            // The first clip plays 4 s after the start and then one every 4 s; nr % Length wraps,
            // so with order [1,2,0] the clips go 1, 2, 0, 1, and so on.
            yield return new WaitForSeconds(4.0f);
            policeRadioSource.clip = policeRadio[radioOrder[nr % radioOrder.Length]];
            policeRadioSource.Play();
            ++nr;
        }
    }

    public void SetRadioOrder() {
        // Builds a random order: each index gets a random key in 0..1000, the keys are sorted
        // ascending, and every swap of two keys makes the same swap in radioOrder.
        float[] floats = new float[policeRadio.Length];

        for (int i = 0; i < floats.Length; i++) {
            floats[i] = UnityEngine.Random.Range(0f, 1000f);
            // radioOrder must be at least as long as policeRadio, which the sizing in LateStart
            // gives.
            radioOrder[i] = i;
        }

        // Example: keys [700, 200, 500] with order [0,1,2]; i=0 swaps with j=1, giving keys
        // [200,700,500] and order [1,0,2]; i=1 swaps with j=2, giving [200,500,700] and order
        // [1,2,0].
        for (int i = 0; i < floats.Length - 1; i++) {
            for (int j = i + 1; j < floats.Length; j++) {
                var smlst = floats[i];

                // Only a strictly larger key is skipped, so equal keys swap too.
                if (floats[j] > smlst)
                    continue;

                smlst = floats[j];
                var tmp = floats[i];
                floats[i] = floats[j];
                floats[j] = tmp;

                var tmpnmbr = radioOrder[i];
                radioOrder[i] = radioOrder[j];
                radioOrder[j] = tmpnmbr;
            }
        }
    }

    /// <summary>
    /// Pauses only the nitro, helicopter and siren sources, recording for each whether it was
    /// playing; the other sources keep going.
    /// </summary>
    public void GamePause() {
        if (nitroEndSource.isPlaying) {
            nitroEndSource.Pause();
            isNitroEndSource = true;
        } else {
            isNitroEndSource = false;
        }

        if (nitroStartSource.isPlaying) {
            nitroStartSource.Pause();
            isNitroStartSource = true;
        } else {
            isNitroStartSource = false;
        }

        if (helicopterLoopSource.isPlaying) {
            helicopterLoopSource.Pause();
            isHelicopter = true;
        } else {
            isHelicopter = false;
        }

        if (policeSirenSource.isPlaying) {
            policeSirenSource.Pause();
            isPoliceSiren = true;
        } else {
            isPoliceSiren = false;
        }

        // Halves whatever the game music volume is now; a second GamePause without unpausing
        // halves it again and finds the paused sources not playing, which clears their flags.
        gameMusicSource.volume = gameMusicSource.volume * 0.5f;
    }

    public void GameUnpause() {
        // Play is called only on sources that were playing when the game was paused.
        if (isNitroEndSource) {
            nitroEndSource.Play();
        }

        if (isNitroStartSource) {
            nitroStartSource.Play();
        }

        // The helicopter and siren come back only if police mode is still on.
        if (isHelicopter && GameController.instance.policeMode) {
            helicopterLoopSource.Play();
        }

        if (isPoliceSiren && GameController.instance.policeMode) {
            policeSirenSource.Play();
        }

        // Recomputed from the master levels instead of doubled back, so even after repeated pauses
        // it ends at the normal level; e.g. 1.0 × 0.6 gives 0.6 again after the paused 0.3.
        gameMusicSource.volume = musicVolume * gamePlayVolume;
    }
}
