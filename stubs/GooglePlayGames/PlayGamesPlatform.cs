// Stand-in for the Google Play Games plugin (GooglePlayGames.PlayGamesPlatform).
// Activate only records that it ran; SignOut clears Social's authenticated state.
namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        public static bool DebugLogEnabled;

        // Test hook: whether Activate was called.
        public static bool Activated;

        private static readonly PlayGamesPlatform instance = new PlayGamesPlatform();

        public static PlayGamesPlatform Instance { get { return instance; } }

        public static PlayGamesPlatform Activate()
        {
            Activated = true;
            return instance;
        }

        public void SignOut()
        {
            UnityEngine.Social.Authenticated = false;
            UnityEngine.Debug.Log("PlayGamesPlatform: signed out");
        }

        internal static void Reset()
        {
            DebugLogEnabled = false;
            Activated = false;
        }
    }
}
