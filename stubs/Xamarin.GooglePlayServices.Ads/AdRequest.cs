// Stand-in for Google Mobile Ads (Android.Gms.Ads.AdRequest): an ad request; it carries nothing.
namespace Android.Gms.Ads
{
    public class AdRequest
    {
        AdRequest()
        {
        }

        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }
}
