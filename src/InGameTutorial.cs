/*
 * Overlay state in which a click on its single button closes all states in the interface state
 * machine.
 */
using System.Collections.Generic;
using UnityEngine;

public class InGameTutorial : BaseState {

	public UIButton screenButton;
	
	void Start () {
		EventDelegate.Add (screenButton.onClick, Close);
	}

	private void Close() {
		InterfaceStateMachine.Instance.CloseAllStates ();
	}

	void OnDestroy() {
		EventDelegate.Remove (screenButton.onClick, Close);
	}
}
