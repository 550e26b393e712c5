using UnityEngine;

/// <summary>
/// Raises OnEscPressed in the frame in which the back key goes down; scene scripts subscribe to it
/// and unsubscribe when they are destroyed.
/// </summary>
public class FInputManager : MonoBehaviour
{
    public static event System.Action OnEscPressed;

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && OnEscPressed != null)
        {
            OnEscPressed();
        }
    }
}
