using UnityEngine;

/// <summary>
/// Common structure and functionalities tags package. All game levels/scenes will have 
/// these scripts and gameobjects, therefore this script was created in order to avoid 
/// strings duplication and ease changes during the project. When the game will be 
/// designed scripts and gameobjects names are supposed to not be edited anymore.
/// </summary>
public class StructureTags
{
    //Common tags

    public const string BACKGROUND_SORTING_LAYER = "Background";
    public const string MIDDLEGROUND_SORTING_LAYER = "Middleground";
    public const string FOREGROUND_SORTING_LAYER = "Foreground";
    public const string EFFECTS_SORTING_LAYER = "Effects";

    //UI

    public const string UI_ROOT = "UIRoot";
    /// <summary>
    /// Tag of the object that holds overlay states; InterfaceStateMachine and SceneGame look it up.
    /// </summary>
    public const string STATES_CONTAINER = "StatesContainer";
    public const string TRANSITION_SPRITE = "TransitionSprite";

    // Audio
    public const string CUSTOM_ONE_SHOT_AUDIO_TAG = "CustomOneShotAudio";

    // Scene Management
    public const string SCENE_MANAGER = "SceneManager";
}
