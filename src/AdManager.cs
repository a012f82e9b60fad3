using UnityEngine;
using AdNetwork;

/// <summary>
/// The banner and the video ads, through the ad network. Found by AnimalController as the object
/// "AdManager".
/// </summary>
public class AdManager : MonoBehaviour {
	
	public void RequestBanner(bool invisible){
		setBannerViewInvisible(invisible);
	}
	
	public void setBannerViewInvisible(bool invisible){
		if(invisible){
			Ads.HideBanner();
		}else{
			Ads.ShowBanner();
		}
	}
	
	public void showAds(){
		Ads.ShowVideo();
	}
}
