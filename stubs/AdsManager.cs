// A plain stand-in for the ad service: it shows no ads, it only says when a banner would show.
using UnityEngine;

static public class AdsManager
{
	static public void ShowBanner() { Debug.Log("banner shows"); }
}
