namespace UnityAd
{
    public static class AdManager
    {
        /// <summary>
        /// Starts null; no shown method reads or checks this value.
        /// </summary>
        public static string UnitID { get; set; } = null;

        public static void InitializeAd()
        {
        }

        public static void ShowAd()
        {

        }

        public static void HideAd()
        {

        }
    }
}
