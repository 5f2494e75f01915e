/*
 * Shows the object and replays its clip from the start, or just hides it.
 */
using UnityEngine;

public class UIGetCrown : MonoBehaviour {
    public Animation ani;

    public void Show(bool show) {
        if(show) {
            gameObject.SetActive(true);
            ani.Rewind();
            ani.Play();
        }else {
            gameObject.SetActive(false);
        }
    }
}
