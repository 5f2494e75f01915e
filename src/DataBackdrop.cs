using System.Collections.Generic;

/// <summary>
/// The table backdrops, by sprite name, in the order the backdrop panel lists them.
/// </summary>
public class DataBackdrop : Singleton<DataBackdrop>
{
    public List<string> backdrops = new List<string> { "BG01", "BG02", "BG03", "BG04", "BG05", "BG06" };
}
