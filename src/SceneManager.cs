using UnityEngine;
using System.Collections;

namespace com.fenvolix
{
    /// <summary>
    /// Loads scenes behind the scene's TransitionManager: the screen is covered, then the scene is
    /// loaded, and the new scene's SceneManager uncovers it when it starts.
    /// </summary>
    public class SceneManager : MonoBehaviour
    {
        public const string PRELOADER_PREFAB = StructureNames.PREFABS_FOLDER + "Preloader";

        public TransitionManager transitionManager;

        void Start()
        {
            transitionManager.TransitionOut();
        }

        /// <summary>
        /// The load destroys this scene and its coroutines, so it runs on the global manager, which
        /// is kept across scenes.
        /// </summary>
        public void LoadScene(string sceneName)
        {
            GlobalGameManager.Instance.StartCoroutine(Load(sceneName, false));
        }

        /// <summary>
        /// As LoadScene, with the preloader shown and fed the load's progress until the scene is in.
        /// </summary>
        public void LoadNewSceneAsync(string sceneName)
        {
            GlobalGameManager.Instance.StartCoroutine(Load(sceneName, true));
        }

        private IEnumerator Load(string sceneName, bool async)
        {
            transitionManager.TransitionIn();
            yield return GlobalGameManager.Instance.StartCoroutine(transitionManager.WaitForTransitionComplete());

            if (!async)
            {
                Application.LoadLevel(sceneName);
                yield break;
            }

            GameObject preloaderGameObject = Instantiate(Resources.Load<GameObject>(PRELOADER_PREFAB)) as GameObject;
            DontDestroyOnLoad(preloaderGameObject);
            Preloader preloader = preloaderGameObject.GetComponent<Preloader>();

            // The preloader's Start hides it, so it is shown once Start has run, a frame later.
            yield return null;
            preloader.TransitionIn();

            AsyncOperation loading = Application.LoadLevelAsync(sceneName);
            while (!loading.isDone)
            {
                preloader.UpdateProgress(loading.progress);
                yield return null;
            }

            preloader.UpdateProgress(loading.progress);
            preloader.TransitionOut(GlobalGameManager.GC);
        }
    }
}
