/*
 * Builds and drives one day cell of a daily row: Create instantiates the prefab under a parent,
 * resets its transform and labels it with the day number, while SetState and PlayDoneAni switch
 * between the done and undone visuals.
 */
using UnityEngine;

public class UIDaily3Item : MonoBehaviour {
    public Animation ani;
    public GameObject uiUndoneGo;
    public GameObject uiDoneGo;
    public UILabel uiDayLabel;

    public static UIDaily3Item Create(Transform parent, int day) {
        var go = Instantiate(Resources.Load("Prefabs/UI_Daily3Item")) as GameObject;
        go.transform.parent = parent;
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;
        var item = go.GetComponent<UIDaily3Item>();
        item.uiDayLabel.text = day.ToString();
        return item;
    }

    public void SetState(bool done) {
        uiDoneGo.SetActive(done);
        uiUndoneGo.SetActive(!done);
    }

    public void PlayDoneAni() {
        uiDoneGo.SetActive(true);
        uiUndoneGo.SetActive(false);
        // Rewind resets the clip, so a repeated call replays it from the start.
        ani.Rewind();
        ani.Play();
    }
}
