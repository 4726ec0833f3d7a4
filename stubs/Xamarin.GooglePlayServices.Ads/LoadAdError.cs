// Stand-in for Google Mobile Ads (Android.Gms.Ads.LoadAdError): why an ad did not load.
namespace Android.Gms.Ads
{
    public class LoadAdError
    {
        public LoadAdError(int code, string message)
        {
            Code = code;
            Message = message;
        }

        public int Code { get; }

        public string Message { get; }

        public override string ToString()
        {
            return Code + ": " + Message;
        }
    }
}
