/// <summary>
/// The banner kind from the online parameter show_type: 1 shows it during play, 2 only over
/// dialogs, any other value never.
/// </summary>
public class BannerController : Singleton<BannerController>
{
    public bool IsNonGameType()
    {
        return Singleton<UmengParams>.Instance.show_type == 2;
    }

    public bool ShowBanner()
    {
        return Singleton<UmengParams>.Instance.show_type == 1;
    }
}
