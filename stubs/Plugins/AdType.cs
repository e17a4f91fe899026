// Stand-in for the native plugin SDK: the ad kinds the SDK reports.
public enum AdType
{
    Unknown,
    Interstitial
}
