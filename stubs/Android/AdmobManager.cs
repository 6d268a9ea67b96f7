// Stand-in for the ad plug-in's Java side (com.Upstream.Admob.AdmobManager): no ad network,
// it keeps whether the banner shows and prints a line when that changes.
namespace com.Upstream.Admob
{
	public class AdmobManager
	{
		bool showing;

		public void init(string unitId, int gravity) { }
		public void showAd() { Show(true); }
		public void hideAd() { Show(false); }

		void Show(bool show)
		{
			if (show != showing)
				UnityEngine.Object.print(show ? "ad banner shown" : "ad banner hidden");
			showing = show;
		}
	}
}
