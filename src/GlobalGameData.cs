/*
 * Persists player settings, progress and statistics in PlayerPrefs through properties, so values
 * survive restarts. Each getter reads PlayerPrefs directly and supplies a default. Some setters
 * also copy into serialized fields, which only mirror values set during this session. Record
 * setters keep a best value alongside the latest one. It also holds constants for volumes and
 * services, and Facebook data that stays in memory and is not persisted.
 */
using UnityEngine;
using System.Collections.Generic;

public class GlobalGameData : MonoBehaviour
{
    // Variavel global de debug do jogo
    public const bool DEBUG = false;

    public const string BUY_URL = "http://www.shop.example/crystal-fantasy?utm_source=app-cf&utm_medium=app&utm_campaign=store&utm_content=botao-comprar";
    public const string FACEBOOK_APP_ID = "YOUR_FACEBOOK_APP_ID";
    public const string FLURRY_IOS_TEST_KEY = "74F4N6MV3VFWB9QV2JVD";
    public const string FLURRY_ANDROID_TEST_KEY = "Y882KTRP974444V4TFD9";

    public const string FLURRY_IOS_KEY = "YOUR_FLURRY_IOS_KEY";
    public const string FLURRY_ANDROID_KEY = "YOUR_FLURRY_ANDROID_KEY";

    /// <summary>
    /// Music plays at 0.7 normally and fades to LOW_MUSIC_VOLUME, 0.1, when GlobalGameManager
    /// lowers it.
    /// </summary>
    public const float MUSIC_VOLUME = 0.7f;
    public const float LOW_MUSIC_VOLUME = 0.1f;
    public const float SOUND_FX_VOLUME = 1f;

    // framerate independent usage, if applicable
    public int frameRate = 40;
    //iPhone 4, 4s, iPod e iPad à 2

    public bool lowPerformance = false;

    public int WinnerPlayerIndex
    {
        get
        {
            // -1 is returned when no winner has been stored, and RestartGame writes -1 back.
            return PlayerPrefs.GetInt("WinnerPlayerIndex", -1);
        }
        set
        {
            PlayerPrefs.SetInt("WinnerPlayerIndex", value);
        }
    }

    /// <summary>
    /// Only mirrors the last value set through GameMode; the getter reads PlayerPrefs, not this
    /// field.
    /// </summary>
    [SerializeField]
    private int _gameMode = 0;
    [SerializeField]
    private int _firstPlayer = 0;

    public string AlbumCards
    {
        get
        {
            // Empty string when no album has been saved.
            return PlayerPrefs.GetString("AlbumCards", string.Empty);
        }
        set
        {
            PlayerPrefs.SetString("AlbumCards", value);
        }
    }

    public int FirstPlayer
    {
        get
        {
            return PlayerPrefs.GetInt("FirstPlayer", 0);
        }
        set
        {
            _firstPlayer = value;
            PlayerPrefs.SetInt("FirstPlayer", value);
        }
    }

    public int GameMode
    {
        get
        {
            return PlayerPrefs.GetInt("GameMode", 0);
        }
        set
        {
            _gameMode = value;
            PlayerPrefs.SetInt("GameMode", value);
        }
    }

    [SerializeField]
    private bool _hasActiveMatch;

    public bool HasActiveMatch
    {
        get
        {
            return PlayerPrefs.GetInt("HasActiveMatch", 0) == 1;
        }
        set
        {
            _hasActiveMatch = value;
            // Bools are stored as 1 or 0 because PlayerPrefs only holds ints, floats and strings.
            PlayerPrefs.SetInt("HasActiveMatch", value ? 1 : 0);
        }
    }

    public bool FBInstallRecorded
    {
        get
        {
            return PlayerPrefs.GetInt("FBInstallRecorded", 0) == 1;
        }
        set
        {
            PlayerPrefs.SetInt("FBInstallRecorded", value ? 1 : 0);
        }
    }

    public int LastBonusPoints
    {
        get
        {
            return PlayerPrefs.GetInt("LastBonusPoints", 0);
        }
        set
        {
            PlayerPrefs.SetInt("LastBonusPoints", value);
        }
    }

    public int LastWinSeconds
    {
        get
        {
            return PlayerPrefs.GetInt("LastWinSeconds", 0);
        }
        set
        {
            PlayerPrefs.SetInt("LastWinSeconds", value);
        }
    }

    public int LastPoints
    {
        get
        {
            return PlayerPrefs.GetInt("LastPoints", 0);
        }
        set
        {
            PlayerPrefs.SetInt("LastPoints", value);
        }
    }

    public int RecordPoints
    {
        get
        {
            return PlayerPrefs.GetInt("RecordPoints", 0);
        }

        // Always records the latest score, and replaces the record when none exists yet (0) or the
        // score is higher: with a record of 120, 150 becomes the record while 90 only updates
        // LastPoints.
        set
        {
            LastPoints = value;
            int playerRecord = PlayerPrefs.GetInt("RecordPoints", 0);
            if (playerRecord == 0 || value > playerRecord)
            {
                PlayerPrefs.SetInt("RecordPoints", value);
            }
        }
    }

    public int RecordWinSeconds
    {
        get
        {
            return PlayerPrefs.GetInt("RecordWinSeconds", 0);
        }

        // Lower is better here: with a record of 45 seconds, 30 replaces it while 60 only updates
        // LastWinSeconds; a stored 0 counts as no record.
        set
        {
            LastWinSeconds = value;
            int playerRecord = PlayerPrefs.GetInt("RecordWinSeconds", 0);
            if (playerRecord == 0 || value < playerRecord)
            {
                PlayerPrefs.SetInt("RecordWinSeconds", value);
            }
        }
    }

    public int PlayedTimes
    {
        get
        {
            return PlayerPrefs.GetInt("PlayedTimes", 0);
        }

        set
        {
            PlayerPrefs.SetInt("PlayedTimes", value);
        }
    }

    public int WinTimes
    {
        get
        {
            return PlayerPrefs.GetInt("WinTimes", 0);
        }

        set
        {
            PlayerPrefs.SetInt("WinTimes", value);
        }
    }

    public string UserFacebookID
    {
        get
        {
            return PlayerPrefs.GetString("UserFacebookID", string.Empty);
        }
        set
        {
            PlayerPrefs.SetString("UserFacebookID", value);
        }
    }

    public string UserName
    {
        get
        {
            return PlayerPrefs.GetString("UserName", string.Empty);
        }
        set
        {
            PlayerPrefs.SetString("UserName", value);
        }
    }

    public string UserEmail
    {
        get
        {
            // Lowercased both on write and on read, so callers always get lowercase text.
            return PlayerPrefs.GetString("UserEmail", string.Empty).ToLower();
        }
        set
        {
            PlayerPrefs.SetString("UserEmail", value.ToLower());
        }
    }

    public string UserGender
    {
        get
        {
            return PlayerPrefs.GetString("UserGender", string.Empty).ToLower();
        }
        // Only "m" or "f", in either case, is stored; any other value leaves the previous gender
        // unchanged.
        set
        {
            if (value.ToLower() == "m" || value.ToLower() == "f")
            {
                PlayerPrefs.SetString("UserGender", value.ToLower());
            }
        }
    }

    public bool UserIsMale
    {
        get
        {
            // Also false when no gender is stored, because the empty default differs from "m".
            return UserGender == "m";
        }

        set
        {
            UserGender = value ? "m" : "f";
        }
    }

    [SerializeField]
    private bool _soundFXMute = false;

    public bool SoundFxMute
    {
        get
        {
            return PlayerPrefs.GetInt("SoundFxMute", 0) == 1;
        }
        set
        {
            _soundFXMute = value;
            PlayerPrefs.SetInt("SoundFxMute", value ? 1 : 0);
        }
    }

    [SerializeField]
    private bool _musicMute = false;

    public bool MusicMute
    {
        get
        {
            return PlayerPrefs.GetInt("MusicMute", 0) == 1;
        }
        set
        {
            _musicMute = value;
            PlayerPrefs.SetInt("MusicMute", value ? 1 : 0);
        }
    }

    // Facebook data
    public Texture userImage;
    /// <summary>
    /// Facebook data is kept only in memory for this run; none of it goes to PlayerPrefs.
    /// </summary>
    public List<object> friends;
    public Dictionary<string, string> profile;
    public List<object> scores;
    /// <summary>
    /// Created here, so lookups and adds work before any Facebook data arrives; the other
    /// collections start null.
    /// </summary>
    public Dictionary<string, Texture> friendImages = new Dictionary<string, Texture>();
    /// <summary>
    /// Set to true by SceneLoader on its first start.
    /// </summary>
    public bool FBInitialized;

}
