/*
 * The ad providers that AdsInitialize names by key. Their SDKs (SuperAwesome, Kidoz, IronSource and
 * the cross-promotion video) are not part of this build, so each one is a plain stand-in: a request
 * ends as failed at once, there is never an ad to watch, and nothing is ever rewarded.
 */
public class NoAdsServices : AdsServicesBase
{
    public override void StartRequestAd()
    {
        base.StartRequestAd();
        OnRequestFailed();
    }
}

public class SuperAwesomeAdsServices : NoAdsServices
{
}

public class KidozAdsServices : NoAdsServices
{
}

public class IronSourceAdsServices : NoAdsServices
{
}

public class CrossPromoAdsServices : NoAdsServices
{
}
