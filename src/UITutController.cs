/*
 * Tutorial screen's back button: plays the click, waits 0.3 seconds, then loads the Menu scene.
 */
using UnityEngine;
using System.Collections;

public class UITutController : MonoBehaviour 
{
	public AudioClip click;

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
}
