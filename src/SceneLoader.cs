/*
 * Marks Facebook as initialized, then loads the home scene asynchronously two seconds later.
 */
using UnityEngine;

public class SceneLoader : MonoBehaviour
{
    void Start()
    {
        if(!GlobalGameManager.Instance.globalGameData.FBInitialized)
        {
            GlobalGameManager.Instance.globalGameData.FBInitialized = true;
        }
    
        // Invoke finds the method by name, so renaming LoadNextScene stops the load.
        Invoke("LoadNextScene", 2);
    }

    void LoadNextScene()
    {
        GlobalGameManager.Instance.sceneManager.LoadNewSceneAsync(Names.HOME_SCENE);
    }
}
