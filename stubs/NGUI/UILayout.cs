// Stands in for NGUI's layout: UIGrid, UITable, UIScrollView and UIRoot.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    public int maxPerLine = 0;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public bool sorted;
    public bool repositionNow;

    protected void Update()
    {
        if (repositionNow)
        {
            repositionNow = false;
            Reposition();
        }
    }

    // Places the active children in cells (in name order when sorted), maxPerLine a row (0: one row).
    void Reposition()
    {
        List<Transform> children = new List<Transform>();
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            if (child.gameObject.activeSelf) children.Add(child);
        }
        int index = 0;
        if (sorted) children = children.OrderBy(t => t.name, System.StringComparer.Ordinal).ToList();
        foreach (Transform child in children)
        {
            int x = maxPerLine > 0 ? index % maxPerLine : index;
            int y = maxPerLine > 0 ? index / maxPerLine : 0;
            child.localPosition = new Vector3(x * cellWidth, -y * cellHeight, 0f);
            index++;
        }
    }
}

// A table keeps its children in name order (NGUI's Sorting.Alphabetic).
public class UITable : UIGrid
{
    public UITable()
    {
        sorted = true;
    }
}

public class UIScrollView : MonoBehaviour
{
    Vector3 origin;

    void Awake()
    {
        origin = transform.localPosition;
    }

    // Scrolls the content back to where it started.
    public void ResetPosition()
    {
        transform.localPosition = origin;
    }
}

public class UIRoot : MonoBehaviour
{
    public int manualWidth = 1280;
    public int manualHeight = 720;
    public bool fitWidth;
    public bool fitHeight = true;

    // The screen is 9:16, or 16:9 in a landscape orientation.
    public int activeHeight
    {
        get
        {
            bool landscape = Screen.orientation == ScreenOrientation.LandscapeLeft || Screen.orientation == ScreenOrientation.LandscapeRight;
            float aspect = landscape ? 16f / 9f : 9f / 16f;
            return fitWidth ? (int)System.Math.Round(manualWidth / aspect) : manualHeight;
        }
    }

    void Awake()
    {
        Update();
    }

    void Update()
    {
        float size = 2f / activeHeight;
        transform.localScale = new Vector3(size, size, size);
    }
}
