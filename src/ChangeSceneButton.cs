/*
 * On an NGUI click, loads sceneName through the global scene manager.
 */
using UnityEngine;

public class ChangeSceneButton : MonoBehaviour
{
    public string sceneName;

    void OnClick()
    {
        GlobalGameManager.Instance.sceneManager.LoadScene(sceneName);
    }
}
