/*
 * Plays menu music, in-game music and numbered sound effects, gated by two saved flags where 0
 * means on. Start sets the static current, reads the flags from PlayerPrefs, and syncs the two
 * toggle buttons and the menu music. Later switches write the flag back immediately. Child 0 of
 * this object is the menu music source, with the in-game source as its first child. Child 1 holds
 * effect sources in a fixed order, and each effect method reaches its source by index.
 */
using UnityEngine;

public class soundbase : MonoBehaviour {
	public static soundbase current;
	public int soundOn, musicOn;
	public GameObject btnSound, btnMusic;


	// Use this for initialization
	void Start () {
		// Other components reach this object through current, which stays unset until this Start
		// runs.
		current = this;
		initsound ();
	}

	void initsound(){
		// A missing key reads as 0, so on first run both sound and music count as on.
		soundOn = PlayerPrefs.GetInt ("sound");
		musicOn = PlayerPrefs.GetInt ("music");
		if (musicOn == 0) {
			// Each toggle button shows child 0 when its setting is on and child 1 when off.
			btnMusic.transform.GetChild (1).gameObject.SetActive (false);
			btnMusic.transform.GetChild (0).gameObject.SetActive (true);
		} else {
			btnMusic.transform.GetChild (1).gameObject.SetActive (true);
			btnMusic.transform.GetChild (0).gameObject.SetActive (false);
		}
		if (soundOn == 0) {
			btnSound.transform.GetChild (1).gameObject.SetActive (false);
			btnSound.transform.GetChild (0).gameObject.SetActive (true);
		} else {
			btnSound.transform.GetChild (1).gameObject.SetActive (true);
			btnSound.transform.GetChild (0).gameObject.SetActive (false);
		}

		if (musicOn == 0) {
			ChangeMenuMusic (true);
		} else {
			ChangeMenuMusic (false);
		}
	}

	/// <summary>
	/// on stores 0 and off stores 1, matching the inverted convention read in initsound.
	/// </summary>
	public void swichMusic(bool on){
		if (on) {
			musicOn = 0;
			PlayerPrefs.SetInt ("music", 0); 
			ChangeMenuMusic (true);
		} else {
			musicOn = 1;
			PlayerPrefs.SetInt ("music", 1); 
			ChangeMenuMusic (false);
		}

	}

	/// <summary>
	/// Only the flag changes; effects check soundOn when they play, so nothing already playing is
	/// stopped.
	/// </summary>
	public void swichSound(bool on){
		if (on) {
			soundOn = 0;
			PlayerPrefs.SetInt ("sound", 0);
		} else {
			soundOn = 1;
			PlayerPrefs.SetInt ("sound", 1);
		}
	}

	/// <summary>
	/// Acts on the menu source regardless of musicOn; callers check the flag.
	/// </summary>
	public void ChangeMenuMusic (bool on)
	{
		if (on) {
			transform.GetChild (0).GetComponent<AudioSource> ().Play ();
		} else {
			transform.GetChild (0).GetComponent<AudioSource> ().Stop ();
		}
	}
	/// <summary>
	/// With music off, neither source changes.
	/// </summary>
	public void PlayIngameMusic ()
	{
		if (musicOn == 0) {
			ChangeMenuMusic (false);
			transform.GetChild (0).GetChild (0).GetComponent<AudioSource> ().Play ();
		}
	}	

	public void stopIngameMusic ()
	{
		if (musicOn == 0) {
			ChangeMenuMusic (true);
			transform.GetChild (0).GetChild (0).GetComponent<AudioSource> ().Stop ();
		}
	}	

	public void buttonSound(){
		if (soundOn == 0) {
			// Uses effect index 0 of child 1; the later methods use indices 1 to 15 the same way,
			// so reordering those children changes which sound plays.
			transform.GetChild (1).GetChild (0).GetComponent<AudioSource> ().Play ();	
		}
	}

	public void charscream(){
		if (soundOn == 0) {
			transform.GetChild (1).GetChild (1).GetComponent<AudioSource> ().Play ();	
		}
	}

	public void chardie(){
		if (soundOn == 0) {
			transform.GetChild (1).GetChild (2).GetComponent<AudioSource> ().Play ();	
		}
	}

	public void uppower(){
		if (soundOn == 0) {
			transform.GetChild (1).GetChild (3).GetComponent<AudioSource> ().Play ();	
		}
	}

	public void items(){
		if (soundOn == 0) {
			transform.GetChild (1).GetChild (4).GetComponent<AudioSource> ().Play ();	
		}
	}

	public void coins(){
		if (soundOn == 0) {
			transform.GetChild (1).GetChild (5).GetComponent<AudioSource> ().Play ();	
		}
	}

	public void enemyscream(){
		if (soundOn == 0) {
			transform.GetChild (1).GetChild (6).GetComponent<AudioSource> ().Play ();	
		}
	}

	public void enemydie(){
		if (soundOn == 0) {
			transform.GetChild (1).GetChild (7).GetComponent<AudioSource> ().Play ();	
		}
	}

	public void getcoins(){
		if (soundOn == 0) {
			transform.GetChild (1).GetChild (8).GetComponent<AudioSource> ().Play ();	
		}
	}

	public void opengate(){
		if (soundOn == 0) {
			transform.GetChild (1).GetChild (9).GetComponent<AudioSource> ().Play ();	
		}
	}

	public void vs(){
		if (soundOn == 0) {
			transform.GetChild(1).GetChild (10).GetComponent<AudioSource> ().Play ();	
		}
	}

	public void cheer(){
		if (soundOn == 0) {
			transform.GetChild (1).GetChild (11).GetComponent<AudioSource> ().Play ();	
		}
	}

	public void earncoins(){
		if (soundOn == 0) {
			transform.GetChild (1).GetChild (12).GetComponent<AudioSource> ().Play ();	
		}
	}

	public void kamehameha(){
		if (soundOn == 0) {
			transform.GetChild (1).GetChild (13).GetComponent<AudioSource> ().Play ();	
		}
	}

	public void Stopkamehameha(){
		if (soundOn == 0) {
			// The source is stopped only while sound is on and only if it is currently playing.
			if (transform.GetChild (1).GetChild (13).GetComponent<AudioSource> ().isPlaying) {
				transform.GetChild (1).GetChild (13).GetComponent<AudioSource> ().Stop ();	
			}
		}
	}

	public void multil(){
		if (soundOn == 0) {
			transform.GetChild (1).GetChild (14).GetComponent<AudioSource> ().Play ();	
		}
	}

	public void single(){
		if (soundOn == 0) {
			transform.GetChild (1).GetChild (15).GetComponent<AudioSource> ().Play ();	
		}
	}
}
