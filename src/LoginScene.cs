/*
 * Startup scene that creates core singletons one per frame, starts NTP time sync, waits 1.5
 * seconds, then loads scene index 1.
 */
using UnityEngine;
using System.Collections;

public class LoginScene : MonoBehaviour {

	// Use this for initialization
	IEnumerator Start () {
		// Touching Instance creates the singleton, and yielding a plain object waits one frame.
		yield return Singleton<SolvableData>.Instance;
		yield return Singleton<SoundManager>.Instance;
		yield return Singleton<DataBackdrop>.Instance;
        Singleton<NtpClient>.Instance.StartSyncTime();
        yield return null;
        TalkingGameStats talkingGame = Singleton<TalkingGameStats>.Instance;
        yield return null;
        UmengParams umengParams = Singleton<UmengParams>.Instance;
        yield return null;
        DevAdController devAdCtrl = Singleton<DevAdController>.Instance;
        yield return new WaitForSeconds (1.5f);

        Application.LoadLevel (1);
	}

}
