using UnityEngine;

/// <summary>
/// Common structure and functionalities names package. All game levels/scenes will have 
/// these scripts and gameobjects, therefore this script was created in order to avoid 
/// strings duplication and ease changes during the project. When the game will be 
/// designed scripts and gameobjects names are supposed to not be edited anymore.
/// </summary>
public class StructureNames
{
    //Global settings

    public const string CLONE = "(Clone)";
    /// <summary>
    /// Folder names end with a slash because they are joined by plain concatenation into Resources
    /// paths such as "Prefabs/States/PauseState".
    /// </summary>
    public const string PREFABS_FOLDER = "Prefabs/";
    public const string STATES_FOLDER = "States/";
    public const string TEXTURES_FOLDER = "Textures/";
    public const string TEXTS_FOLDER = "Texts/";

    //Global Prefabs names

    public const string PAUSE_STATE = "PauseState";
    public const string CONFIRMATION_STATE = "ConfirmationState";
    public const string FACEBOOK_OVERLAY_STATE = "FacebookSignupOverlayState";
    public const string GOOGLE_PLAY_OVERLAY_STATE = "GooglePlayLoginOverlayState";

    //Common Scenes names

    public const string STRUCTURE_SCENE = "StructureScene";
    public const string LOADER_SCENE = "LoaderScene";
    public const string GAME_SCENE = "GameScene";
    public const string HOME_SCENE = "HomeScene";
    public const string HELP_SCENE = "HelpScene";
    public const string SCORE_SCENE = "ScoreScene";

    //Common game objects names

    public const string SCENE_MANAGER = "SceneManager";
    public const string INTERFACE_STATE_MACHINE = "InterfaceStateMachine";
    public const string PAUSE_BUTTON = "PauseButton";
}
