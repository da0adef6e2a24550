// Stand-in for the Facebook SDK (Facebook.Unity): FB, InitDelegate, IResult, AccessToken.
// Other Facebook.Unity types are committed game files in src/Facebook/. Init succeeds at once.
namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public interface IResult { }

    public class AccessToken { }

    public static class FB
    {
        private static bool initialized;

        // Test hook: number of ActivateApp calls.
        public static int ActivateAppCount;

        public static bool IsInitialized { get { return initialized; } }

        public static void Init(InitDelegate onInitComplete = null)
        {
            initialized = true;
            UnityEngine.Debug.Log("FB: initialized");
            if (onInitComplete != null) onInitComplete();
        }

        public static void ActivateApp()
        {
            ActivateAppCount++;
            UnityEngine.Debug.Log("FB: ActivateApp");
        }

        internal static void Reset()
        {
            initialized = false;
            ActivateAppCount = 0;
        }
    }
}
