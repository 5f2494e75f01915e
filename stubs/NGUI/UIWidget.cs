// Stands in for what NGUI draws: UIWidget and its kinds UILabel, UISprite, UITexture, and UIAtlas.
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public int width = 100;
    public int height = 100;
    public float alpha = 1f;
}

public class UILabel : UIWidget
{
    public string text = "";
}

public class UISprite : UIWidget
{
    public string spriteName;
}

public class UITexture : UIWidget
{
    public Texture2D mainTexture;
}

public class UISpriteData
{
}

public class UIAtlas : MonoBehaviour
{
    public List<string> spriteList = new List<string>();

    public UISpriteData GetSprite(string name)
    {
        return spriteList.Contains(name) ? new UISpriteData() : null;
    }
}
