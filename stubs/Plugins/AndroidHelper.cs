// Stand-in for the native plugin SDK: the Android bridge, answering from a value held here.
public static class AndroidHelper
{
    /// <summary>
    /// The store code the bridge reports (32 is Google Play); a test may set it.
    /// </summary>
    public static int platformCode;

    public static IapManagerObject getIapManagerAndroidObject()
    {
        return new IapManagerObject();
    }

    /// <summary>
    /// The IAP manager's Java class; its only static field here is platformCode.
    /// </summary>
    public class IapManagerObject
    {
        public T GetStatic<T>(string fieldName)
        {
            return (T)(object)platformCode;
        }
    }
}
