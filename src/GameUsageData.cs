/*
 * Collects per-session play statistics and sends them as Flurry analytics events. SetupGameMode
 * picks the mode whose name prefixes the timed event that ReportGameStart opens and
 * ReportGameComplete closes, so the mode must stay the same between those two calls. Game, match
 * and crystal reports ignore durations under 20 seconds; accepted durations go into in-memory
 * lists and counters. Every reported time is sent as a coarse bucket string from GetFilteredTime.
 * FinishAndSendGameData averages the collected lists into one summary event.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameUsageData : MonoBehaviour
{
    public bool played;
    public bool playedCompleteGame;
    public int playerOneVictories;
    public int playerTwoVictories;
    public int playerOneCrystalsCaptured;
    public int playerTwoCrystalsCaptured;

    /// <summary>
    /// Durations in seconds, replaced with empty lists in Start and read by FinishAndSendGameData
    /// to count and average each kind of event.
    /// </summary>
    public List<float> game_complete_times;
    public List<float> crystal_captures_times;
    public List<float> portal_open_times;

    private float _startTime;
    private Names.GAME_MODES _activeGameMode;

    // Use this for initialization
    void Start()
    {
        game_complete_times = new List<float>();
        crystal_captures_times = new List<float>();
        portal_open_times = new List<float>();

        ResetGame();
    }

    /// <summary>
    /// Maps a duration in seconds to the first bucket whose upper bound it does not exceed; bounds
    /// are inclusive, so 60 gives "&lt; 1 min", 150 gives "&lt; 3 min" and 1801 gives "&gt; 30
    /// min".
    /// </summary>
    private string GetFilteredTime(float time)
    {
        string filteredTime;

        if (time <= 60)
        {
            filteredTime = "< 1 min";
        }
        else if (time <= 120)
        {
            filteredTime = "< 2 min";
        }
        else if (time <= 180)
        {
            filteredTime = "< 3 min";
        }
        else if (time <= 300)
        {
            filteredTime = "< 5 min";
        }
        else if (time <= 600)
        {
            filteredTime = "< 10 min";
        }
        else if (time <= 900)
        {
            filteredTime = "< 15 min";
        }
        else if (time <= 1200)
        {
            filteredTime = "< 20 min";
        }
        else if (time <= 1500)
        {
            filteredTime = "< 25 min";
        }
        else if (time <= 1800)
        {
            filteredTime = "< 30 min";
        }
        else
        {
            filteredTime = "> 30 min";
        }

        return filteredTime;
    }

    public void ResetGame()
    {
        // NOT_SETTED marks that no mode is active, and that name then appears in any event built
        // from the mode.
        _activeGameMode = Names.GAME_MODES.NOT_SETTED;
    }

    public void SetupGameMode(Names.GAME_MODES gameMode)
    {
        _activeGameMode = gameMode;
    }

    public void ReportGameStart()
    {
        played = true;

        Flurry.LogTimedEvent(_activeGameMode.ToString() + "_timed");
        Flurry.LogEvent("Game_start");

        // Real time is used so the later help report measures wall-clock time since the start,
        // unaffected by game time scaling.
        _startTime = Time.realtimeSinceStartup;
    }

    public void ReportGameComplete(int winnerPlayerIndex, float timeToComplete)
    {
        if (timeToComplete < 20)
        {
            return;
        }
        
        game_complete_times.Add(timeToComplete);

        // Indices other than 0 and 1 still record the time and send the event, but count no
        // victory.
        if (winnerPlayerIndex == 0)
        {
            playerOneVictories++;
        }

        if (winnerPlayerIndex == 1)
        {
            playerTwoVictories++;
        }

        playedCompleteGame = true;

        Flurry.EndTimedEvent(_activeGameMode.ToString() + "_timed");
        Flurry.LogEvent("Game_complete", new string[]{"gameMode", _activeGameMode.ToString(), "playerIndex", winnerPlayerIndex.ToString(), "timeToComplete", GetFilteredTime(timeToComplete)});

        // Clearing the mode here means any match report made after this call carries NOT_SETTED,
        // so ReportMatchComplete belongs before it for the same game.
        _activeGameMode = Names.GAME_MODES.NOT_SETTED;
    }

    public void ReportMatchComplete(int winnerPlayerIndex, float timeToComplete)
    {
        if (timeToComplete < 20)
        {
            return;
        }

        Flurry.LogEvent("Match_complete", new string[]{"gameMode", _activeGameMode.ToString(), "playerIndex", winnerPlayerIndex.ToString(), "timeToComplete", GetFilteredTime(timeToComplete)});
    }

    public void ReportSortFirstPlayer(int playerIndex)
    {
        Flurry.LogEvent("Player_selected", new string[] { "playerIndex", playerIndex.ToString() });
    }

    public void ReportCrystalCapture(int playerIndex, float timeToComplete)
    {
        if (timeToComplete < 20)
        {
            return;
        }

        if (playerIndex == 0)
        {
            playerOneCrystalsCaptured++;
        }
        else if (playerIndex == 1)
        {
            playerTwoCrystalsCaptured++;
        }

        crystal_captures_times.Add(timeToComplete);

        // The player index is part of the event name, for example "Player_0_crystal_captured"; an
        // index outside 0 and 1 still adds the time but raises no counter.
        Flurry.LogEvent("Player_" + playerIndex + "_crystal_captured", new string[]{"timeToComplete", GetFilteredTime(timeToComplete)});
    }

    //QUICK MENU REPORTS
    public void ReportFacebookShare(string eventName, string[] parameters = null)
    {
        // With no parameters the event is sent bare; otherwise the array is passed on as
        // alternating key and value strings.
        if (parameters == null)
        {
            Flurry.LogEvent(eventName);
        }
        else
        {
            Flurry.LogEvent(eventName, parameters);
        }
    }

    public void ReportVirtualAlbum(string eventName, string[] parameters = null)
    {
        if (parameters == null)
        {
            Flurry.LogEvent(eventName);
        }
        else
        {
            Flurry.LogEvent(eventName, parameters);
        }
    }

    //COLLECTION CARDS REPORTS
    public void ReportNewCollectionButtonTap()
    {
        Flurry.LogEvent("New_collection_click");
    }

    //TUTORIAL REPORTS
    public void ReportWatchTutorial(int tutorialIndex)
    {
        Flurry.LogEvent("Tutorial_watch", new string[]{ "index", tutorialIndex.ToString() });
    }

    //VIRTUAL ALBUM REPORTS
    public void ReportVirtualAlbumSearch(string[] parameters)
    {
        Flurry.LogEvent("Virtual_album_search", parameters);
    }

    //PORTAL REPORTS
    public void ReportPortal(string portalType, float timeToComplete)
    {
        // Unlike the game and crystal reports, portal times are kept without the 20-second floor.
        portal_open_times.Add(timeToComplete);

        Flurry.LogEvent("Portal_open", new string[]{ "type", portalType, "timeToComplete", GetFilteredTime(timeToComplete) });
    }

    //IN GAME REPORTS
    public void ReportInGameHelp()
    {
        // Measures from the last ReportGameStart; before any start, _startTime is zero and the
        // value is the time since the app started.
        Flurry.LogEvent("In_game_help", new string[] { "timeUntilUse", GetFilteredTime(Time.realtimeSinceStartup - _startTime)});
    }

    public void FinishAndSendGameData()
    {
        // Sends nothing unless at least one victory was counted and at least one portal was
        // opened.
        if ((playerOneVictories == 0 && playerTwoVictories == 0) || portal_open_times.Count == 0)
        {
            return;
        }

        float game_complete_sum_time = 0;

        for (int i = 0; i < game_complete_times.Count; i++)
        {
            game_complete_sum_time += game_complete_times[i];
        }

        // For example, completion times of 90 and 150 seconds average 120, which is sent as "< 2
        // min".
        float average_game_complete_time = game_complete_sum_time / game_complete_times.Count;

        float crystal_captures_sum_time = 0;

        for (int i = 0; i < crystal_captures_times.Count; i++)
        {
            crystal_captures_sum_time += crystal_captures_times[i];
        }

        float average_crystal_capture_time = crystal_captures_sum_time / crystal_captures_times.Count;

        float portal_open_sum_time = 0;

        for (int i = 0; i < portal_open_times.Count; i++)
        {
            portal_open_sum_time += portal_open_times[i];
        }

        float average_portal_open_time = portal_open_sum_time / portal_open_times.Count;

        // Keys and values alternate in the array, each key directly followed by its value as a
        // string.
        string[] parameters = new string[]{
            "Game_complete_amount", game_complete_times.Count.ToString(),
            "Average_game_complete_time", GetFilteredTime(average_game_complete_time),
            "Player_one_victories", playerOneVictories.ToString(),
            "Player_two_victories", playerTwoVictories.ToString(),
            "Player_one_crystals_captured", playerOneCrystalsCaptured.ToString(),
            "Player_two_crystals_captured", playerTwoCrystalsCaptured.ToString(),
            "Crystal_captures_amount", crystal_captures_times.Count.ToString(),
            "Average_crystal_capture_time", GetFilteredTime(average_crystal_capture_time),
            "Portals_opened", portal_open_times.Count.ToString(),
            "Average_portal_open_time", GetFilteredTime(average_portal_open_time)
        };

        Flurry.LogEvent("Game_session_data", parameters);
    }
}
