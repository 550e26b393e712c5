/*
 * Sets up the tutorial screen. It loads the tutorial XML text asset once, selects every tutorial
 * element, and hands the same node list to the player, the card slider and the audio-and-subtitle
 * component, so a card index means the same tutorial in all three. It also wires the home and play
 * buttons to scene loads. Escape closes a playing tutorial or otherwise returns home.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

public class TutorialScene : MonoBehaviour
{
    public TutorialPlayer tutorialPlayer;
    public TutorialItemsSlider tutorialItemsSlider;
    public TutorialAudioAndSubtitles tutorialAudioAndSubtitles;

    public UIButton homeButton;
    public UIButton playButton;

    // tutoriais
    private TextAsset _tutorialsData;
    private XmlDocument _tutorialsXml;
    private XmlNodeList _tutorialNodeList;
    private string _tutorialNodeName = "tutorial";

    void Start()
    {
        EventDelegate.Add(homeButton.onClick, OnHomeButtonClick);
        EventDelegate.Add(playButton.onClick, OnPlayButtonClick);

        LoadTutorialsData();

        tutorialPlayer.LoadTutorialData(_tutorialNodeList);
        tutorialItemsSlider.LoadTutorialData(_tutorialNodeList);
        tutorialAudioAndSubtitles.LoadTutorialData(_tutorialNodeList);

        FInputManager.OnEscPressed += HandleOnEscPressed;
    }

    private void HandleOnEscPressed()
    {
        // Only a tutorial with isPlaying true is closed. A paused or finished tutorial reports
        // false, so Escape then leaves for the home scene instead.
        if (tutorialPlayer.isPlaying)
        {
            tutorialPlayer.Close();
        }
        else
        {
            GlobalGameManager.Instance.sceneManager.LoadScene(Names.HOME_SCENE);
        }
    }

    private void LoadTutorialsData()
    {
        _tutorialsData = Resources.Load<TextAsset>(StructureNames.TEXTS_FOLDER + Names.TUTORIAL_SUBTITLES_FILE_NAME);
        _tutorialsXml = new XmlDocument();
        // GetElementsByTagName searches the whole document, so tutorial elements at any depth are
        // listed, in document order.
        _tutorialsXml.LoadXml(_tutorialsData.text);

        // extrai a referencia de todos os nodes de tutoriais que estao no arquivo tutorials.xml
        _tutorialNodeList = _tutorialsXml.GetElementsByTagName(_tutorialNodeName);
    }

    void OnHomeButtonClick()
    {
        GlobalGameManager.Instance.sceneManager.LoadScene(Names.HOME_SCENE);
    }

    /// <summary>
    /// Inicia uma partida de Crystal Fantasy
    /// </summary>
    private void OnPlayButtonClick()
    {
        GlobalGameManager.Instance.sceneManager.LoadScene(Names.GAME_MODE_SCENE);
    }

    void OnDestroy()
    {
        EventDelegate.Remove(homeButton.onClick, OnHomeButtonClick);
        EventDelegate.Remove(playButton.onClick, OnPlayButtonClick);

        Resources.UnloadAsset(_tutorialsData);
        FInputManager.OnEscPressed -= HandleOnEscPressed;
    }
}
