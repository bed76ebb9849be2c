/*
 * Runs the in-game HUD. While the runner's Animator has Die unset, each frame reads the camera's x
 * position as the distance, stores it in PlayConfig and shows it. Once Die is set, a single pass
 * reports the score, updates the best distance and adds the run's coins to the saved TotalCoin.
 * Pause flips the time scale, and Play and Back load scenes after a short real-time delay.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using GooglePlayGames;
using UnityEngine.Advertisements;

public class UIController : MonoBehaviour 
{
	public GameObject runner;
	// ui
	public Text distanceText;
	public Text distanceNumber;
	public Text bestNumber;
	public Text coinNumber;


	// sound
	public AudioClip click;



	// runner component
	private Camera myCamera;
	private Animator runnerAnimator;


	// other
	private int distance;
	/// <summary>
	/// Makes the death block run once per scene load; without it the run's coins would be added to
	/// TotalCoin on every frame after death.
	/// </summary>
	private bool isUpdate = false;


	void Start()
	{
		// get all component
		myCamera = Camera.main;
		runnerAnimator = runner.GetComponent<Animator> ();

		if (!PlayConfig.instance.NoAds) {
			GoogleAdsController.instance.ShowBanner ();
			GoogleAdsController.instance.HideBannerTop ();
		}
	}
	
	
	public void Pause()
	{
		SoundManager.instance.PlaySingle(click);

		// pause game
		// 0 is freeze
		if (Time.timeScale == 0) 
		{
			Time.timeScale = 1;
		} 
		else 
		{
			Time.timeScale = 0;
		}
	}
	
	
	public void Play()
	{
		SoundManager.instance.PlaySingle(click);
		StartCoroutine (DoPlay());
	}
	
	IEnumerator DoPlay()
	{
		// Real time is used because Pause may have set timeScale to 0, and a scaled wait would
		// then never end; the scale is restored after the load.
		yield return new WaitForSecondsRealtime (0.3f);

		Application.LoadLevel ("Option");
		Time.timeScale = 1;
		// Random.Range with ints excludes the upper bound, so it returns 0 to 4 and an ad is
		// offered after about one run in five.
		if (Random.Range (0, 5) == 1 && !PlayConfig.instance.NoAds) {
			if (Advertisement.IsReady ("defaultZone")) {
				Advertisement.Show ("defaultZone");
			}
		}
	}
	
	
	void Update()
	{
		if (!runnerAnimator.GetBool ("Die")) 
		{
			// The cast truncates, so a camera x of 123.7 gives a distance of 123.
			distance = (int)myCamera.transform.position.x;
			PlayConfig.instance.Distance = distance;
			distanceText.text = "DISTANCE: " + distance;
		} 
		else 
		{
			if(!isUpdate)
			{
				isUpdate = true;
				
				// set record distance
				distanceNumber.text = distance.ToString();
				
				// report leaderboard
				Social.ReportScore(distance, "YOUR_LEADERBOARD_ID", (bool success) => {
					if (success) 
					{
						Debug.Log("ELLAZO: ReportScore success");
					} 
					else 
					{
						Debug.Log("ELLAZO: ReportScore failure");
					}
				});
				
				// best distance
				if(distance > PlayerPrefs.GetInt ("BestDistance", 0))
				{
					PlayerPrefs.SetInt("BestDistance", distance);
				}
				bestNumber.text = PlayerPrefs.GetInt ("BestDistance", 0).ToString ();
				
				
				// coin
				coinNumber.text = PlayConfig.instance.Coin.ToString ();
				
				
				// get total coin
				int total = PlayerPrefs.GetInt ("TotalCoin", 0);
				// total += coin into total
				total += PlayConfig.instance.Coin;
				// set total coin
				PlayerPrefs.SetInt ("TotalCoin", total);
			}
		}
	}
	
	
	public void Back()
	{
		SoundManager.instance.PlaySingle(click);
		StartCoroutine (DoBack());
	}
	
	IEnumerator DoBack()
	{
		yield return new WaitForSecondsRealtime (0.3f);

		Application.LoadLevel ("Menu");
		Time.timeScale = 1;
	}
}
