/*
 * Holds shared names: the game mode enum and string constants for scenes, portal types, resource
 * folders, file names and interface states, so callers compare and load by one spelling.
 */
using System.Collections.Generic;

public class Names
{
    /// <summary>
    /// List of all types of game modes.
    /// </summary>
    public enum GAME_MODES
    {
        /// <summary>
        /// Other code casts these members to int and compares them with a stored mode number, so
        /// their order sets the values 0 to 3 and must not change.
        /// </summary>
        NOT_SETTED,
        SINGLE_MATCH,
        THREE_MATCHES,
        FIVE_MATCHES
    }

    /// <summary>
    /// List of scenes in project
    /// </summary>
    public const string MAIN_TRACK = "MainTrack";
    public const string STRUCTURE_SCENE = "StructureScene";
    public const string CRYSTAL_FANTASY_SPLASH_SCENE = "CrystalFantasySplashScene";
    /// <summary>
    /// Compared with the loaded scene name to detect the home screen.
    /// </summary>
    public const string HOME_SCENE = "HomeScene";
    public const string GAME_MODE_SCENE = "GameModeScene";
    public const string VIRTUAL_ALBUM_COLLECTION_SCENE = "VirtualAlbumCollectionScene";
    public const string VIRTUAL_ALBUM_SCENE = "VirtualAlbumScene";
    public const string TUTORIAL_SCENE = "TutorialScene";
    public const string ROULETTE_SCENE = "RouletteScene";
    public const string PORTAL_SCENE = "PortalScene";
    public const string VICTORY_SCENE = "VictoryScene";

    public const string AIR_PORTAL = "AirPortal";
    public const string WATER_PORTAL = "WaterPortal";
    public const string EARTH_PORTAL = "EarthPortal";

    /// <summary>
    /// Folder constants end in a slash so a file name can be appended directly.
    /// </summary>
    public const string MAGIA_DOS_CRISTAIS_RESOURCES_FOLDER = "MagiaDosCristais/";
    public const string CARDS_TEXTURES_RESOURCES_FOLDER = "Cards/";
    public const string TUTORIAL_PREFABS_RESOURCES_FOLDER = "Tutorials/";

    public const string TUTORIAL_FILE_NAME = "anim";
    public const string TUTORIAL_SUBTITLES_FILE_NAME = "tutorials";
    public const string VIRTUAL_ALBUM_FILE_NAME = "virtualAlbum";

    /// <summary>
    /// List of states matching with names in project
    /// </summary>
    public const string WINNER_CONFIRMATION_STATE = "WinnerConfirmationState";
    public const string SCORE_STATE = "ScoreState";
    public const string IN_GAME_TUTORIAL_STATE = "InGameTutorialState";
}
