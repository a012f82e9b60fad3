// Stand-in for the mobile ad network: it shows no ads, and prints one line for each banner shown or
// hidden and each video ad shown.
using System;

namespace AdNetwork {
	public static class Ads {
		public static bool bannerShown;
		public static int videosShown;

		public static void ShowBanner(){
			bannerShown = true;
			Console.WriteLine("[ad] banner shown");
		}

		public static void HideBanner(){
			bannerShown = false;
			Console.WriteLine("[ad] banner hidden");
		}

		public static void ShowVideo(){
			videosShown++;
			Console.WriteLine("[ad] video ad shown");
		}
	}
}
