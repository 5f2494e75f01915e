using UnityEngine;

public sealed class MessengerHelper : MonoBehaviour
{
    void Awake ()
    {
        // Kept across scene loads, so Messenger's table is cleared here instead.
        DontDestroyOnLoad(this.gameObject);
    }

	public void OnDisable() {
		// Recommended: Since MessengerHelper is Not Destroyed On Load, we need to cleanup EventTable on Application Quit ourselves.
		Messenger.Cleanup();
	}
}
