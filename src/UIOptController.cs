using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Soomla.Store;

/// <summary>
/// Boost selection screen. Chosen boosts add up in PlayConfig.Cost, and the total is charged when
/// Play is tapped.
/// </summary>
public class UIOptController : MonoBehaviour 
{
	public AudioClip click;
	// ui
	public Text coinNumber;
	public Toggle magnetic;
	public Toggle headStart;
	public Toggle shield;
	public Text costNumber;
	public Text boostDescription;
	// set by the first tap on Play, so the boosts are paid once
	private bool isPlaying = false;

	void Start() 
	{
		// update total coin
		coinNumber.text = PlayerPrefs.GetInt ("TotalCoin", 0).ToString ();

		// set default/reset
		PlayConfig.instance.Magnetic = false;
		PlayConfig.instance.HeadStart = false;
		PlayConfig.instance.Shield = false;
		PlayConfig.instance.Coin = 0;
		PlayConfig.instance.Cost = 0;
		PlayConfig.instance.Distance = 0;
		
		UpdateToggleState ();
		GoogleAdsController.instance.HideBannerTop();
	}
	
	
	public void Play()
	{	
		SoundManager.instance.PlaySingle(click);
		if (isPlaying)
		{
			return;
		}
		isPlaying = true;
		// total coin - total cost
		PlayerPrefs.SetInt ("TotalCoin", PlayerPrefs.GetInt ("TotalCoin") - PlayConfig.instance.Cost);
		StartCoroutine (DoPlay());
	}
	
	IEnumerator DoPlay()
	{
		yield return new WaitForSeconds (0.3f);

		Application.LoadLevel("Main");
	}
	
	
	public void BackToMenu()
	{
		SoundManager.instance.PlaySingle(click);
		StartCoroutine (DoBackToMenu());
	}
	
	IEnumerator DoBackToMenu()
	{
		yield return new WaitForSeconds (0.3f);

		Application.LoadLevel("Menu");
	}
	
	
	public void Magnetic()
	{
		SoundManager.instance.PlaySingle(click);
		boostDescription.text = "MAGNETIC FORCE TO COLLECT ALL COINS";
		PlayConfig.instance.Magnetic = magnetic.isOn;
		UpdateCost (PlayConfig.instance.MagneticCost, magnetic.isOn);
		UpdateToggleState ();
	}
	
	
	public void HeadStart()
	{
		SoundManager.instance.PlaySingle(click);
		boostDescription.text = "START IMMEDIATELY AT 500 METERS";
		PlayConfig.instance.HeadStart = headStart.isOn;
		UpdateCost (PlayConfig.instance.HeadStartCost, headStart.isOn);
		UpdateToggleState ();
	}
	
	public void Shield()
	{
		SoundManager.instance.PlaySingle(click);
		boostDescription.text = "SHIELD TO PROTECT FROM ONE COLLISION";
		PlayConfig.instance.Shield = shield.isOn;
		UpdateCost (PlayConfig.instance.ShieldCost, shield.isOn);
		UpdateToggleState ();
	}


	/// <summary>
	/// Adds the cost when a boost turns on and subtracts it when it turns off, so Cost always
	/// equals the sum of the boosts that are on.
	/// </summary>
	void UpdateCost(int boostCost, bool boostOn)
	{
		// cost += boost cost
		// cannot use ++
		if (boostOn) 
		{
			PlayConfig.instance.Cost += boostCost;
		} 
		else 
		{
			PlayConfig.instance.Cost -= boostCost;
		}
		costNumber.text = PlayConfig.instance.Cost.ToString ();
	}
	
	
	public void UpdateToggleState()
	{
		// These are the coins left after the boosts already chosen.
		int totalCoin = PlayerPrefs.GetInt ("TotalCoin") - PlayConfig.instance.Cost;

		// if toggle is "magnet"
		if (totalCoin >= PlayConfig.instance.MagneticCost) 
		{
			// should see thru so that the player knows they are able to buy it
			magnetic.interactable = true;
		}
		// if want off
		else if (!magnetic.isOn)
		{
			// cannot be see thru so that the player knows that they cannot buy this
			// since they don't provide enough coin
			magnetic.interactable = false;
		}
		
		// A toggle that is on stays interactable, so it can still be turned off when the coins
		// left no longer cover it.
		if (totalCoin >= PlayConfig.instance.ShieldCost) 
		{
			shield.interactable = true;
		} 
		else if (!shield.isOn)
		{
			shield.interactable = false;
		}
		
		if (totalCoin >= PlayConfig.instance.HeadStartCost) 
		{
			headStart.interactable = true;
		} 
		else if (!headStart.isOn)
		{
			headStart.interactable = false;
		}
	}

	public void AddCoin(){
		SoundManager.instance.PlaySingle(click);
		StartCoroutine (DoAddCoin());
	}
	
	IEnumerator DoAddCoin(){
		yield return new WaitForSeconds (0.3f);

		Debug.Log ("ELLAZO: Buying 10K Coin Pack product");
		// The coins are credited in StoreEventHandler.onMarketPurchase, not here.
		StoreInventory.BuyItem ("10k_coin_pack");
	}
}
