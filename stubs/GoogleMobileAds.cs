// Stand-in for the Google Mobile Ads plugin: only the event arguments that the script handles.
namespace GoogleMobileAds.Api
{
	public class AdFailedToLoadEventArgs : System.EventArgs
	{
	}
}
