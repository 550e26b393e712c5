/*
 * Persistent singleton that survives scene loads and routes game flow. It starts audio and Flurry
 * analytics once, plays a button sound for any NGUI click on a UIButton, and offers static helpers
 * that store state in GlobalGameData, report to GameUsageData and load the next scene. Its
 * properties forward to GlobalGameData, and the mute setters also apply to the audio managers. The
 * static members use _instance, so Awake must have run first.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using com.fenvolix;

[RequireComponent(typeof(GlobalGameData))]
public class GlobalGameManager : MonoBehaviour
{
    public SceneManager sceneManager;
    public GameUsageData gameUsageData;
    public GlobalGameData globalGameData;
    public AudioManager soundFx;
    public AudioManager music;
    private static GlobalGameManager _instance;
    public static GlobalGameManager Instance
    {
        get
        {
            return _instance;
        }
    }

    #region Unity Events

    /// <summary>
    /// When a copy arrives with a new scene, the surviving instance reruns Init. Init looks the
    /// scene manager up again when its reference is null, as Unity reports a destroyed object, and
    /// the copy then destroys its own GameObject.
    /// </summary>
    void Awake()
    {
        // Singleton
        if (_instance != null)
        {
            _instance.Init();

            Destroy(this.gameObject);
            return;
        }
        _instance = this;
        // Both audio managers are components on this same GameObject, told apart by their type
        // field; init is skipped for a missing one.
        List<AudioManager> audioManagers = new List<AudioManager>( this.GetComponents<AudioManager>());
        music = audioManagers.Find(x => x.type == AudioManager.Type.Music);
        soundFx = audioManagers.Find(x => x.type == AudioManager.Type.SoundFx);

        // Sound init
        if (soundFx != null)
        {
            soundFx.Init();
        }
        if (music != null )
        {
            music.Init();
            music.PlayAudio(Names.MAIN_TRACK, true, GlobalGameData.MUSIC_VOLUME);
        }


        // NGUI raises onClick for every clicked object, so one handler covers all buttons.
        UICamera.onClick += OnAnyButtonClick;

        // FlurryInit and the frame rate line below read globalGameData directly, so that field
        // must be assigned before Awake.
        FlurryInit();
        // Framerate independent update
        Application.targetFrameRate = globalGameData.frameRate;

        // Set up global flags - do not destroy when scene change

        DontDestroyOnLoad(_instance);
        // Finds the current scene's SceneManager by tag; later calls come from the Awake of any
        // duplicate.
        Init();

    }

    void OnStart()
    {

    }

    private void OnAnyButtonClick(GameObject go)
    {
        // Only objects carrying a UIButton play the "Button" sound; other clickable objects stay
        // silent.
        if (go != null && go.GetComponent<UIButton>() != null)
        {
            soundFx.PlayOneShotAudio("Button");
        }
    }

    private void Init()
    {
        SetSceneManager();
    }

    private void SetSceneManager()
    {
        if (sceneManager == null)
        {
            // Looked up by tag only when the reference is null; both failures are logged and leave
            // sceneManager null.
            GameObject sceneManagerGameObject = GameObject.FindGameObjectWithTag(StructureTags.SCENE_MANAGER);
            if (sceneManagerGameObject == null)
            {
                Exception ex = new Exception("Scene Manager GameObject not found. Check if you have one and if its TAG is ok.");
                Debug.LogException(ex, this);
                return;
            }

            sceneManager = sceneManagerGameObject.GetComponent<SceneManager>();
            if (sceneManager == null)
            {
                Exception ex = new Exception("Scene Manager not found. Check if you have one in your SceneManager GameObject.");
                Debug.LogException(ex, this);
            }
        }
    }

    void OnApplicationQuit()
    {
        if (this != _instance && Flurry.Initialized)
            return;

        _instance.gameUsageData.FinishAndSendGameData();
        Flurry.EndSession();
    }

    void OnApplicationPause(bool isPaused)
    {
        if (this != _instance && Flurry.Initialized)
            return;

        if (isPaused)
        {
            Flurry.EndSession();
        }
        else
        {
            Flurry.ResumeSession();
        }
    }

    #endregion

    #region Flurry

    private void FlurryInit()
    {
        // In the editor a fixed placeholder string replaces the key; elsewhere the Android key is
        // passed, or an empty string if it is unset.
        Flurry.Init(Application.isEditor ? "EDITOR - LOGS ONLY" : (string.IsNullOrEmpty(GlobalGameData.FLURRY_ANDROID_KEY) ? string.Empty : GlobalGameData.FLURRY_ANDROID_KEY));
        Flurry.StartSession(null);

        if (string.IsNullOrEmpty(GlobalGameData.FLURRY_ANDROID_KEY))
        {
            Debug.LogError("USING FLURRY TEST KEY");
        }
        Flurry.SetDebugLogEnabled(GlobalGameData.DEBUG); //DEBUG
        Flurry.SetCrashReportingEnabled(true);

        Flurry.DEBUG = GlobalGameData.DEBUG;

        // Gender is sent only once the player has one stored, as "m" or "f".
        if (!string.IsNullOrEmpty(globalGameData.UserGender))
        {
            Flurry.SetGender(globalGameData.UserGender);
        }
    }

    #endregion

    #region Setup & Report
    /// <summary>
    /// Stores the mode, reports it, then loads the roulette scene; call only after Awake.
    /// </summary>
    public static void SetupGameMode(Names.GAME_MODES gameMode)
    {
        _instance.GameMode = (int)gameMode;
        _instance.gameUsageData.SetupGameMode(gameMode);
        _instance.sceneManager.LoadScene(Names.ROULETTE_SCENE);
    }

    public static void SetFirstPlayer(int playerIndex)
    {
        _instance.FirstPlayer = playerIndex;

        _instance.gameUsageData.ReportSortFirstPlayer(playerIndex);
    }

    public static void StartGame()
    {
        _instance.gameUsageData.ReportGameStart();
        _instance.sceneManager.LoadScene(Names.PORTAL_SCENE);
    }


    public static void RestartGame(string sceneName)
    {
        // -1 matches the getter's default, meaning no winner.
        _instance.WinnerPlayerIndex = -1;
        _instance.GameMode = (int)Names.GAME_MODES.NOT_SETTED;
        _instance.gameUsageData.ResetGame();
        _instance.sceneManager.LoadScene(sceneName);
    }

    // Not an actual step of the game itself process
    public static void CancelGame()
    {
        Instance.sceneManager.LoadScene(Names.HOME_SCENE);
    }
    #endregion

    public static void PlayerGameVictory(int playerIndex, float timeToComplete)
    {
        _instance.WinnerPlayerIndex = playerIndex;
        _instance.gameUsageData.ReportGameComplete(playerIndex, timeToComplete);
          Instance.soundFx.PlayOneShotAudio("GameWon");
        _instance.sceneManager.LoadScene(Names.VICTORY_SCENE);
    }

    public static void PlayerMatchVictory(int playerIndex, float timeToComplete)
    {
        _instance.gameUsageData.ReportMatchComplete(playerIndex, timeToComplete);
        Instance.soundFx.PlayOneShotAudio("MatchWon");
    }

    public static GameUsageData usageData
    {

        get
        {
            return _instance.gameUsageData;
        }
    }

    public static GlobalGameData gameData
    {
        get
        {
            return _instance.globalGameData;
        }
    }

    /// <summary>
    /// Unloads assets that are no longer referenced, then forces a managed garbage collection.
    /// </summary>
    public static void GC()
    {

        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }

    #region Properties

    /// <summary>
    /// The properties below pass straight through to GlobalGameData, so their values persist in
    /// PlayerPrefs.
    /// </summary>
    public int WinnerPlayerIndex
    {
        get
        {
            return globalGameData.WinnerPlayerIndex;
        }
        set
        {
            globalGameData.WinnerPlayerIndex = value;
        }
    }

    public int FirstPlayer
    {
        get
        {
            return globalGameData.FirstPlayer;
        }
        set
        {
            globalGameData.FirstPlayer = value;
        }
    }

    public int GameMode
    {
        get
        {
            return globalGameData.GameMode;
        }
        set
        {
            globalGameData.GameMode = value;
        }
    }

    public bool HasActiveMatch
    {
        get
        {
            return globalGameData.HasActiveMatch;
        }
        set
        {
            globalGameData.HasActiveMatch = value;
        }
    }

    #endregion

    #region Sounds related

    public void ToggleMute()
    {
        globalGameData.MusicMute = !globalGameData.MusicMute;
        // Flips the stored music flag, then applies the new value to both music and sound effects,
        // so the two end up matching.
        MuteSoundFx = MuteMusic = globalGameData.MusicMute;
    }

    public void MuteAll(bool mute)
    {
        // Stores mute, then pushes it to music and effects through the properties below, which
        // also update the audio managers.
        globalGameData.MusicMute = globalGameData.MusicMute = mute;
        MuteMusic = MuteSoundFx = globalGameData.MusicMute;
    }

    public bool MuteSoundFx
    {
        get
        {
            return globalGameData.SoundFxMute;
        }
        set
        {
            globalGameData.SoundFxMute = value;
            // Mutes or unmutes the effects AudioManager at once, besides saving the flag.
            soundFx.MuteAllSounds(value);
        }
    }

    public bool MuteMusic
    {
        get
        {
            return globalGameData.MusicMute;
        }
        set
        {
            globalGameData.MusicMute = value;
            music.MuteAllSounds(value);
        }
    }

    public void LowerMusicVolume()
    {
        // Fades the main track down to 0.1 over 0.05; NormalizeMusicVolume fades it back to 0.7.
        music.FadeVolume(Names.MAIN_TRACK, GlobalGameData.LOW_MUSIC_VOLUME, 0.05f, false);
    }

    public void NormalizeMusicVolume()
    {
        music.FadeVolume(Names.MAIN_TRACK, GlobalGameData.MUSIC_VOLUME, 0.05f, false);
    }

    #endregion
}
