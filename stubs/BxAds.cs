// Stand-in for the BxAds ads service, which is not rebuilt here: no ads are shown; it only keeps
// whether the player has paid to remove them.
public class BxAds
{
    private static readonly BxAds s_instance = new BxAds();

    public bool AdsRemoved { get; private set; }

    public static BxAds GetInstance()
    {
        return s_instance;
    }

    public void OnPurchaseCompleted()
    {
        AdsRemoved = true;
    }
}
