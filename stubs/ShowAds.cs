// Stand-in for the ad service: it shows no ad and only says that an interstitial was asked for.
using System;

public class ShowAds
{
	public static ShowAds instance = new ShowAds ();

	public void ShowInter ()
	{
		Console.WriteLine ("(ad stand-in: an interstitial was asked for; no ad is shown)");
	}
}
