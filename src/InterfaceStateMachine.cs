/*
 * Keeps a stack of open UI states by prefab name, with the last entry on top, and finds each
 * instance through the "(Clone)" suffix Unity gives instantiated objects. AddState pushes a name
 * and instantiates the prefab from Resources under the tagged states container. Closing calls the
 * state's Close, whose AnimateOutComplete returns to RemoveState to pop the name and destroy the
 * object. The Escape key closes the top state, or, when none is open on the home, structure or
 * splash scenes, asks to quit the app.
 */
using UnityEngine;
using System.Collections.Generic;

public class InterfaceStateMachine : MonoBehaviour
{
    [SerializeField]
    private List<string> _states;
    public bool closeStateExternalOverride = false;

    private GameObject _container;

    private static InterfaceStateMachine _Instance;
    public static InterfaceStateMachine Instance
    {
        get
        {
            return _Instance;
        }
    }

    void Awake()
    {

        if (_Instance != null)
        {
            Debug.LogError("There's another instance of " + this + " already");
            // Destroys only this duplicate component, leaving its GameObject in place.
            Destroy(this);
            return;
        }

        _Instance = this;
        _states = new List<string>();
    }

    private GameObject container
    {
        get
        {
            // Searched by tag on first use, and again whenever the cached container has been
            // destroyed with its scene.
            if (_container == null)
            {
                _container = GameObject.FindWithTag(StructureTags.STATES_CONTAINER);
            }

            return _container;
        }
    }

    void OnDestroy()
    {
        if (_Instance == this)
            _Instance = null;
    }

    public int ActiveStatesLength { get { return _states.Count; } }
    public bool HasActiveState { get { return _states.Count > 0; } }
    public List<string> Prefabs { get { return _states; } }
    /// <summary>
    /// Null when no state is open.
    /// </summary>
    public string LastState { get { return HasActiveState ? _states[_states.Count - 1] : null; } }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (!HasActiveState)
            {
                switch (Application.loadedLevelName)
                {
                    case Names.HOME_SCENE:
                    case Names.STRUCTURE_SCENE:
                    case Names.CRYSTAL_FANTASY_SPLASH_SCENE:
                        // Only these scenes offer to quit on Escape with no state open; other
                        // scenes ignore the key.
                        ShowConfirmationState("Tem certeza?", "Você quer mesmo fechar o aplicativo?", Application.Quit);
                        break;
                    default:
                        break;
                }
            }
            else
            {
                // The pause state stays open on Escape; closeStateExternalOverride also stops
                // other states from closing here.
                switch (LastState)
                {
                    //Não é o caso, lidamos diretamente com o menu
                    case StructureNames.PAUSE_STATE:
                        break;
                    default:
                        if (!closeStateExternalOverride)
                        {
                            CloseLastState(false);
                        }
                        break;
                }
            }
        }
    }

    //####################  SET STATES ETC

    public void ShowPauseState()
    {
        AddState(StructureNames.PAUSE_STATE);
    }

    public void ClosePauseState()
    {
        CloseState(StructureNames.PAUSE_STATE, false);
    }

    public void ShowFacebookOverlayState()
    {
        AddState(StructureNames.FACEBOOK_OVERLAY_STATE);
    }

    public void ShowGooglePlayOverlayState()
    {
        AddState(StructureNames.GOOGLE_PLAY_OVERLAY_STATE);
    }

    public void ShowGooglePlayLoginState()
    {
        AddState(StructureNames.GOOGLE_PLAY_OVERLAY_STATE);
    }

    public void ShowScoreState(int player1Victories, int player2Victories)
    {
        // The cast yields null when the prefab's component is a different BaseState subclass, and
        // that case is logged.
        ScoreState state = AddState(Names.SCORE_STATE) as ScoreState;
        if (state)
        {
            state.Show(player1Victories, player2Victories);
        }
        else
        {
            Debug.LogError("ScoreState not found!");
        }
    }

    public void ShowWinnerConfirmationState(int victories, string title, string description, System.Action onConfirm, System.Action onBack = null)
    {
        WinnerConfirmationState state = AddState(Names.WINNER_CONFIRMATION_STATE) as WinnerConfirmationState;
        if (state)
        {
            state.Show(victories, title, description, onConfirm, onBack);
        }
        else
        {
            Debug.LogError("WinnerConfirmationState not found!");
        }
    }

    public void ShowConfirmationState(string title, string description, System.Action onConfirm, System.Action onBack = null)
    {
        ConfirmationState state = AddState(StructureNames.CONFIRMATION_STATE) as ConfirmationState;
        if (state)
        {
            state.Show(title, description, onConfirm, onBack);
        }
        else
        {
            Debug.LogError("ConfirmationState not found!");
        }
    }

    public void CloseState(string stateName, bool immediate)
    {
        // Does nothing when no such object or BaseState is found; immediate skips Close and goes
        // straight to removal.
        GameObject stateGameObject = GameObject.Find(stateName + StructureNames.CLONE);
        if (stateGameObject)
        {
            BaseState state = stateGameObject.GetComponent<BaseState>();

            if (state)
            {
                if (!immediate)
                {
                    state.Close();
                }
                else
                {
                    state.AnimateOutComplete();
                }
            }
        }
    }

    public void CloseAllStatesExcept(string stateName)
    {
        // Walks from the top down, closing each non-matching state immediately: with ["A","B","C"]
        // and "B", C and then A are closed, leaving ["B"]. The loop stops once one entry is left.
        if (_states.Count <= 1) return;
        int i = _states.Count - 1;
        while (_states.Count > 1 && i >= 0)
        {
            if (_states[i] != stateName)
            {
                CloseState(_states[i], true);
            }
            i--;
        }
    }

    public void CloseAllStates()
    {
        // Each immediate close removes the top entry through RemoveState, and that removal is what
        // shrinks the list here.
        while (_states.Count > 0)
        {
            CloseLastState(true);
        }
    }

    public void ToggleState(string stateName)
    {
        if (IsStateActive(stateName))
        {
            CloseState(stateName, false);
        }
        else
        {
            AddState(stateName);
        }
    }

    public void CloseLastState(bool immediate)
    {
        if (HasActiveState)
        {
            string stateToBeClosed = _states[_states.Count - 1];
            CloseState(stateToBeClosed, immediate);
        }
    }

    public void RemoveState(string stateName)
    {
        // Unknown names are ignored; once the stack empties, unused assets are unloaded and memory
        // is collected.
        if (IsStateActive(stateName))
        {
            _states.Remove(stateName);
            Destroy(GameObject.Find(stateName + StructureNames.CLONE));
            if (!HasActiveState)
            {
                Resources.UnloadUnusedAssets();
                System.GC.Collect();
            }
        }
    }

    public void SwitchState(string stateName)
    {
        CloseAllStates();
        AddState(stateName);
    }

    public BaseState GetState(string stateName)
    {
        BaseState state = null;
        // Returns null when no instance of that name exists.
        GameObject stateGameObject = GameObject.Find(stateName + StructureNames.CLONE);
        if (stateGameObject)
        {
            state = stateGameObject.GetComponent<BaseState>();
        }

        return state;
    }

    public BaseState AddState(string stateName)
    {
        BaseState state = null;
        // A name that is already open is not instantiated again; its existing instance reruns
        // OnStart, which replays the intro.
        if (!IsStateActive(stateName))
        {
            // The name is pushed before instantiation, so IsStateActive is already true while the
            // prefab sets up.
            _states.Add(stateName);
            // The path is "Prefabs/States/" plus the name, e.g. "Prefabs/States/PauseState".
            state = NGUITools.AddChild(container, Resources.Load<GameObject>(StructureNames.PREFABS_FOLDER + StructureNames.STATES_FOLDER + stateName)).GetComponent<BaseState>();
            state.transform.localScale = Vector3.one;

            UIPanel panel = state.gameObject.GetComponent<UIPanel>();
            if (panel == null)
                panel = state.gameObject.AddComponent<UIPanel>();

            // A UIPanel is ensured and brought forward so the new state draws above the ones
            // opened before it.
            NGUITools.BringForward(panel.gameObject);
        }
        else
        {
            GameObject stateGameObject = GameObject.Find(stateName + StructureNames.CLONE);
            if (stateGameObject)
            {
                state = stateGameObject.GetComponent<BaseState>();
                if (state != null)
                {
                    state.OnStart();
                }
            }
        }
        return state;
    }

    public bool IsStateActive(string stateName)
    {
        // Checks the stack list, not the scene, so a state counts as active from AddState until
        // RemoveState.
        return _states.Contains(stateName);
    }
}
