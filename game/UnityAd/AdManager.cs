/*
 * Static methods that pass ad setup, showing and hiding straight on to HLAdvertiseManager, adding
 * no checks or state of their own.
 */
namespace UnityAd
{
    public static class AdManager
    {
        /// <summary>
        /// Stays null until a caller assigns it.
        /// </summary>
        public static string UnitID { get; set; } = null;

        public static void InitializeAd()
        {
            HLAdvertiseManager.Initialize();
        }

        public static void ShowAd()
        {
            HLAdvertiseManager.ShowAd();
        }

        public static void HideAd()
        {
            HLAdvertiseManager.HideAd();
        }
    }
}
