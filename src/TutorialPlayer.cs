using UnityEngine;
using System.Xml;

/// <summary>
/// Plays one tutorial at a time: loads its animation prefab, runs narration and subtitles, and
/// drives the control bar.
/// </summary>
public class TutorialPlayer : MonoBehaviour
{
    public TutorialPlayerInterface playerInterface;
    public TutorialAudioAndSubtitles tutorialAudioAndSubtitles;

    public Transform tutorialAnimationContainer;

    public enum PlayerStatus
    {
        Playing,
        Paused,
        Finished
    }

    public GameObject[] interfaceItems;

    private GameObject _tutorialAnimGameObject;

    [SerializeField]
    private bool _isPlaying;

    private bool _isFinished;
    private XmlNodeList _tutorialNodes;
    private int _activeTutorialIndex;

    void Start()
    {
        // desativa para que nao fique visivel logo no inicio da cena
        gameObject.SetActive(false);

        // registra o evento de final de reproducao dos audios e legendas
        tutorialAudioAndSubtitles.onComplete += OnAudioAndSubtitlesComplete;
    }

    void OnAudioAndSubtitlesComplete()
    {
        _isPlaying = false;
        _isFinished = true;

        playerInterface.ChangeStatus(PlayerStatus.Finished);
        playerInterface.Show();
    }

    public void LoadTutorialData(XmlNodeList tutorialNodeList)
    {
        _tutorialNodes = tutorialNodeList;
    }

    public bool isPlaying
    {
        get { return _isPlaying; }
    }

    public bool isFinished
    {
        get { return _isFinished; }
    }

    public void Play(int tutorialIndex)
    {
        // Out-of-range indexes are ignored, which also stops Next past the last item and Previous
        // before the first.
        if (tutorialIndex < 0 || tutorialIndex > _tutorialNodes.Count - 1)
        {
            return;
        }

        // torna visivel os botoes na interface de akguns tutoriais (dependendo do caso)
        playerInterface.nextButton.gameObject.SetActive((tutorialIndex < _tutorialNodes.Count -1));
        playerInterface.previousButton.gameObject.SetActive((tutorialIndex > 0));
        
        _isFinished = false;
        _activeTutorialIndex = tutorialIndex;
        _isPlaying = true;

        // ativa o player
        gameObject.SetActive(true);

        // desativa os itens do painel de itens (ex: home, cartas, menu, etc)
        FTools.manageGameObjects(interfaceItems, false);

        // mostra a interface do tutorial (play/pause, fechar, etc)
        playerInterface.ChangeStatus(PlayerStatus.Playing);
        playerInterface.Show();
        // The bar shows at once and fades after two seconds of playback.
        playerInterface.Hide(2f);

        // executa os audios e legendas do tutorial
        tutorialAudioAndSubtitles.Play(tutorialIndex);

        // executa a animacao do tutorial
        string tutorialFileIndex = Names.TUTORIAL_FILE_NAME + _tutorialNodes[tutorialIndex].Attributes["fileIndex"].Value;
        LoadTutorial(tutorialFileIndex);

        // envia os dados de uso para o servidor
        GlobalGameManager.usageData.ReportWatchTutorial(tutorialIndex);
    }

    public void Pause()
    {
        // Pause and resume do nothing until an animation has been loaded.
        if (!_tutorialAnimGameObject)
        {
            return;
        }
        
        _isPlaying = false;

        // atualiza a interface do tutorial (play/pause, fechar, etc)
        playerInterface.ChangeStatus(PlayerStatus.Paused);
        playerInterface.Show();

        Animator anim = _tutorialAnimGameObject.GetComponent<Animator>();
        // Turning the Animator off freezes the animation on its current frame, and turning it back
        // on resumes from there.
        anim.enabled = false;

        tutorialAudioAndSubtitles.Pause(_activeTutorialIndex);
    }

    public void Resume()
    {
        if (!_tutorialAnimGameObject)
        {
            return;
        }
        
        // atualiza a interface do tutorial (play/pause, fechar, etc)
        playerInterface.ChangeStatus(PlayerStatus.Playing);
        playerInterface.Hide(2f);

        _isPlaying = true;

        Animator anim = _tutorialAnimGameObject.GetComponent<Animator>();
        anim.enabled = true;

        tutorialAudioAndSubtitles.Play(_activeTutorialIndex);
    }
    
    public void Restart()
    {
        _isPlaying = true;
        _isFinished = false;

        // atualiza a interface do tutorial (play/pause, fechar, etc)
        playerInterface.ChangeStatus(PlayerStatus.Playing);
        playerInterface.Hide(2f);
        
        tutorialAudioAndSubtitles.Restart();

        Animator anim = _tutorialAnimGameObject.GetComponent<Animator>();
        // Restarts the default layer's current state from the start; this expects an animation to
        // be loaded.
        anim.Play(0, -1, 0f);
    }

    public void Close()
    {
        Debug.Log("CLOSE PLAYER");
        _isPlaying = false;
        _isFinished = false;

        // desativa o player
        gameObject.SetActive(false);

        // habilita os itens do painel de itens (ex: home, cartas, menu, etc)
        FTools.manageGameObjects(interfaceItems, true);

        // encerra a reproducao da animacao do tutorial
        tutorialAudioAndSubtitles.Stop(_activeTutorialIndex);
        playerInterface.Close();
        // The animation is only destroyed on close, so reopening always makes a fresh one.
        DisposeTutorial();
    }

    public void Next()
    {
        // encerra a reproducao da animacao do tutorial atual
        tutorialAudioAndSubtitles.Stop(_activeTutorialIndex);

		// Play checks the bounds itself, so no check is needed here.
		Play (_activeTutorialIndex + 1);
    }

    public void Previous()
    {
        // encerra a reproducao da animacao do tutorial atual
        tutorialAudioAndSubtitles.Stop(_activeTutorialIndex);

		Play (_activeTutorialIndex - 1);
    }

    private void LoadTutorial(string tutorialName)
    {
        // antes de carregar nova animacao de tutorial remove a que esta executando atualmente
        DisposeTutorial();

        // carrega o prefab da animacao do tutorial
        string path = StructureNames.PREFABS_FOLDER + Names.TUTORIAL_PREFABS_RESOURCES_FOLDER + tutorialName;
        _tutorialAnimGameObject = Instantiate(Resources.Load<GameObject>(path)) as GameObject;

        // associa a animacao ao transform container
        _tutorialAnimGameObject.transform.parent = tutorialAnimationContainer;
    }

    private void DisposeTutorial()
    {
        if (_tutorialAnimGameObject != null)
        {
            Destroy(_tutorialAnimGameObject);
            _tutorialAnimGameObject = null;

            // Frees the assets left by the destroyed prefab, since each tutorial loads its own.
            Resources.UnloadUnusedAssets();
        }
    }

    void OnDestroy()
    {
        tutorialAudioAndSubtitles.onComplete -= OnAudioAndSubtitlesComplete;
        DisposeTutorial();
    }
}
