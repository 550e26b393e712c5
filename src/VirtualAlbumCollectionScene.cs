/*
 * Menu scene with three buttons. Home and Esc load the home scene, the collection button loads the
 * album scene, and the new-collection button only reports a usage event.
 */
using UnityEngine;

public class VirtualAlbumCollectionScene : MonoBehaviour
{
	public UIButton homeButton;
	public UIButton collectionButton;
	public UIButton newCollectionButton;
	
	void Start ()
	{
		EventDelegate.Add(homeButton.onClick, OnHomeButtonClick);
		EventDelegate.Add(collectionButton.onClick, OnCollectionButtonClick);
		EventDelegate.Add(newCollectionButton.onClick, OnNewCollectionButtonClick);
		// Esc is an event subscribed through the type, not an instance, so OnDestroy removes this
		// handler when the scene goes away.
		FInputManager.OnEscPressed += HandleOnEscPressed;
	}
	
	private void HandleOnEscPressed()
	{
		GlobalGameManager.Instance.sceneManager.LoadScene(Names.HOME_SCENE);
	}
	
	private void OnCollectionButtonClick()
	{
		GlobalGameManager.Instance.sceneManager.LoadScene(Names.VIRTUAL_ALBUM_SCENE);
	}
	
	private void OnNewCollectionButtonClick()
	{
		// Only reports the tap; no scene is loaded.
		GlobalGameManager.usageData.ReportNewCollectionButtonTap();
	}
	
	private void OnHomeButtonClick()
	{
		GlobalGameManager.Instance.sceneManager.LoadScene(Names.HOME_SCENE);
	}
	
	private void OnDestroy()
	{
		EventDelegate.Remove(homeButton.onClick, OnHomeButtonClick);
		EventDelegate.Remove(collectionButton.onClick, OnCollectionButtonClick);
		EventDelegate.Remove(newCollectionButton.onClick, OnNewCollectionButtonClick);
		// Must match each Add in Start so no handler points at a destroyed scene.
		FInputManager.OnEscPressed -= HandleOnEscPressed;
	}
	
}
