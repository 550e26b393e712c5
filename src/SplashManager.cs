/*
 * Waits one frame, then for the scene transition to finish, then for a configurable delay, and
 * then loads the named next scene.
 */
using UnityEngine;
using System.Collections;

public class SplashManager : MonoBehaviour
{
	public string nextSceneName;
	public float delayBeforeTransition = 3f;
	
	void Start()
	{
		// A missing name is only logged; the wait and the load still run.
		if(string.IsNullOrEmpty(nextSceneName))
		{
			Debug.LogError("Next Scene Name missing");
		}
		
		StartCoroutine(WaitForTransitionToComplete());
	}
	
	private IEnumerator WaitForTransitionToComplete()
	{
		yield return new WaitForEndOfFrame();
		yield return StartCoroutine(GlobalGameManager.Instance.sceneManager.transitionManager.WaitForTransitionComplete());
		yield return new WaitForSeconds(delayBeforeTransition);
		GlobalGameManager.Instance.sceneManager.LoadScene(nextSceneName);
	}

	private void OnDestroy()
	{
		StopAllCoroutines();
	}
}
