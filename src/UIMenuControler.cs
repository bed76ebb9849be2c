/*
 * Drives the main menu. Awake labels the sound and music buttons from saved preferences, where 1,
 * the default, means on. Start runs a one-time setup guarded by PlayConfig's OneTimeConfig flag:
 * it activates Play Games, initializes ads, subscribes store events before initializing the store,
 * and tries to sign in. After that, on every visit, it hides banners, plays music and hides the
 * remove-ads button when no_ads is owned. Each button plays the click, waits 0.3 seconds in a
 * coroutine, then acts.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SocialPlatforms;
using System.Collections;
using UnityEngine.UI;
using GooglePlayGames;
using Soomla.Store;

public class UIMenuControler : MonoBehaviour 
{
	// music, sound
	public AudioClip click;
	/// <summary>
	/// These mirror the saved prefs; 1 means on and any other value means off.
	/// </summary>
	[SerializeField] private int soundOn;
	[SerializeField] private int musicOn;

	// button name
	public Text buttonSound;
	public Text buttonMusic;
	public GameObject removeAds;


	void Awake () 
	{
		// get speaker/music preference
		soundOn = PlayerPrefs.GetInt ("Sound", 1);
		if (1 == soundOn) 
		{
			buttonSound.text = "SOUND \n ON";
		} 
		else 
		{
			buttonSound.text = "SOUND \n OFF";
		}

		musicOn = PlayerPrefs.GetInt ("Music", 1);
		if (1 == musicOn) 
		{
			buttonMusic.text = "MUSIC \n ON";
		} 
		else 
		{
			buttonMusic.text = "MUSIC \n OFF";
		}
	}

	void Start () 
	{
		// Counts failed sign-ins in a row; SignIn adds one for each failure and resets the count
		// to 0 on success.
		int isCancelSignIn = PlayerPrefs.GetInt ("CancelSignIn", 0);
		if (!PlayConfig.instance.OneTimeConfig) {
			Debug.Log ("ELLAZO: Initialize One time config");
			// The flag is set before the setup runs, so later Start calls that see the same
			// PlayConfig instance skip all of it.
			PlayConfig.instance.OneTimeConfig = true;

			// ads
			GooglePlayGames.PlayGamesPlatform.DebugLogEnabled = false;
			GooglePlayGames.PlayGamesPlatform.Activate ();
			Advertisement.Initialize ("YOUR_UNITY_ADS_GAME_ID");
			GoogleAdsController.instance.RequestBanner();

			// Handlers are attached before Initialize so that store events raised during
			// initialization already reach them.
			StoreEventHandler.instance.InitializeEventHandler ();
			SoomlaStore.Initialize (new StoreAsset ());

			// google play services
			if (isCancelSignIn < 3) {
				SignIn ();
			}
		} else {
			Debug.Log ("ELLAZO: One time config is true OR more than 3 sign in cancel");
		}

		GoogleAdsController.instance.HideBanner();
		GoogleAdsController.instance.HideBannerTop();
		SoundManager.instance.PlayMusic();

		Debug.Log ("ELLAZO: No ads balance: " + StoreInventory.GetItemBalance ("no_ads"));
		// Remove ads
		if (StoreInventory.GetItemBalance ("no_ads") > 0) {
			removeAds.SetActive (false);
			PlayConfig.instance.NoAds = true;
		}
	}
	
	
	public void Play()
	{
		SoundManager.instance.PlaySingle(click);
		StartCoroutine (DoPlay());
	}
	
	IEnumerator DoPlay()
	{
		yield return new WaitForSeconds (0.3f);

		Application.LoadLevel("Option");
	}

	
	public void SoundOnOff()
	{
		SoundManager.instance.PlaySingle(click);
		soundOn = PlayerPrefs.GetInt ("Sound", 1);
		if (1 == soundOn) 
		{
			PlayerPrefs.SetInt ("Sound", 0);
			buttonSound.text = "SOUND \n OFF";
		} 
		else 
		{
			PlayerPrefs.SetInt ("Sound", 1);
			buttonSound.text = "SOUND \n ON";
		}
	}
	
	public void MusicOnOff()
	{
		SoundManager.instance.PlaySingle(click);
		musicOn = PlayerPrefs.GetInt ("Music", 1);
		if (1 == musicOn) 
		{
			PlayerPrefs.SetInt ("Music", 0);
			SoundManager.instance.StopMusic();
			buttonMusic.text = "MUSIC \n OFF";
		} 
		else 
		{
			PlayerPrefs.SetInt ("Music", 1);
			SoundManager.instance.PlayMusic();
			buttonMusic.text = "MUSIC \n ON";
		}
	}
	
	
	public void Tutorial()
	{
		SoundManager.instance.PlaySingle (click);
		// The coroutine is started by its method name as a string, so renaming DoTutorial would
		// break this button without a compile error.
		StartCoroutine ("DoTutorial");
	}
	
	IEnumerator DoTutorial()
	{
		yield return new WaitForSeconds (0.3f);

		Application.LoadLevel("Tutorial");
	}
	
	
	void Update() 
	{
		// On Android the back button is reported as Escape, so pressing it quits from the menu.
		if (Input.GetKeyDown (KeyCode.Escape)) 
		{
			Application.Quit();
		}
	}


	void SignIn()
	{
		Social.localUser.Authenticate ((bool success) => {
			if (success) {
				PlayerPrefs.SetInt ("CancelSignIn", 0);
				Debug.Log ("ELLAZO: Authenticate success");
			} else {
				PlayerPrefs.SetInt ("CancelSignIn", PlayerPrefs.GetInt ("CancelSignIn", 0) + 1);
				Debug.Log ("ELLAZO: Authenticate failure");
			}
		});
	}

	
	
	public void LeaderboardUI()
	{
		SoundManager.instance.PlaySingle (click);
		StartCoroutine (DoLeaderboardUI());
	}
	
	IEnumerator DoLeaderboardUI()
	{
		yield return new WaitForSeconds (0.3f);

		// Leaderboard
		Social.localUser.Authenticate ((bool success) => {
			if (success) {
				GooglePlayGames.PlayGamesPlatform.Instance.ShowLeaderboardUI ("YOUR_LEADERBOARD_ID");
			}
		});
	}
	
	public void AchievementsUI()
	{
		SoundManager.instance.PlaySingle (click);
		StartCoroutine (DoAchievementsUI());
	}
	
	IEnumerator DoAchievementsUI()
	{
		yield return new WaitForSeconds (0.3f);

		// Achievement
		Social.localUser.Authenticate ((bool success) => {
			if (success) {
				Social.ShowAchievementsUI ();
			}
		});
	}

	public void WatchVideo(){
		SoundManager.instance.PlaySingle (click);
		StartCoroutine (DoWatchVideo());
	}
	
	IEnumerator DoWatchVideo(){
		yield return new WaitForSeconds (0.3f);

		// If no video is ready, the tap does nothing.
		if (Advertisement.IsReady ("rewardedVideoZone")) {
			Advertisement.Show ("rewardedVideoZone", new ShowOptions {
				resultCallback = result => {
					switch(result)
					{
					case ShowResult.Finished:
						Debug.Log ("ELLAZO: Ad Finished. Rewarding player");
						// Only a finished view adds RewardedCoin to TotalCoin; skipped or failed
						// views give nothing.
						PlayerPrefs.SetInt ("TotalCoin", PlayerPrefs.GetInt ("TotalCoin") + PlayConfig.instance.RewardedCoin);
						break;
					case ShowResult.Skipped:
						Debug.Log ("ELLAZO: Ad skipped. I am disappointed in you");
						break;
					case ShowResult.Failed:
						Debug.Log ("ELLAZO: I swear this has never happened to me before");
						break;
					}	
				}
			});
		}
	}

	public void RemoveAds(){
		SoundManager.instance.PlaySingle (click);
		StartCoroutine (DoRemoveAds());
	}
	
	IEnumerator DoRemoveAds(){
		yield return new WaitForSeconds (0.3f);

		int balance = StoreInventory.GetItemBalance ("no_ads");
		// An owned item is not bought again; the result of a new purchase arrives through
		// StoreEventHandler.onMarketPurchase.
		if (balance > 0) {
			Debug.Log ("ELLAZO: No Ads product is already bought");
		} else {
			Debug.Log ("ELLAZO: Buying No Ads product");
			StoreInventory.BuyItem ("no_ads");
		}
	}
}
