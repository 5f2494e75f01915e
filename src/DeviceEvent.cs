/*
 * Polls Input.deviceOrientation every 0.15 seconds in a coroutine started by Init and calls the
 * callback when the reading changes. FaceUp, FaceDown and Unknown readings are ignored, so the
 * last usable orientation is kept. While locked, readings are skipped and nothing updates, so
 * after unlocking the next reading is compared with the value seen before the lock.
 */
using UnityEngine;
using System.Collections;

public class DeviceEvent : MonoBehaviour 
{
    public DeviceOrientation orientation { get; private set; }

    bool lockChange = false;

	Callback<DeviceOrientation> OnOrientationChange;

	bool isAlive = true;
	float CheckDelay = 0.15f;

    /// <summary>
    /// Takes the current reading as a baseline without calling the callback, then starts polling.
    /// </summary>
    public void Init(Callback<DeviceOrientation> callback, bool lockChange)
    {
        SetCallback(callback);
        SetLocked(lockChange);
        orientation = Input.deviceOrientation;

        StartCoroutine(CheckForChange());
    }
    
	public void SetCallback(Callback<DeviceOrientation> callback)
    {
        OnOrientationChange = callback;
    }

    public void SetLocked(bool lockChange)
    {
        this.lockChange = lockChange;
    }

    IEnumerator CheckForChange()
    {
        while (isAlive)
        {
            if(!lockChange)
            {
                switch (Input.deviceOrientation)
                {
                    case DeviceOrientation.FaceUp:
                    case DeviceOrientation.FaceDown:
                    case DeviceOrientation.Unknown:
                        break;
                    default:
                        if (orientation != Input.deviceOrientation)
                        {
                            orientation = Input.deviceOrientation;
                            if (OnOrientationChange != null)
                            {
                                OnOrientationChange(orientation);
                            }
                        }
                        break;
                }
            }

            yield return new WaitForSeconds(CheckDelay);
        }
    }

	/// <summary>
	/// Clearing isAlive lets the polling loop end after its current wait.
	/// </summary>
	void OnDestroy()
	{
		isAlive = false;
	}
}
