/*
 * Hides this page and shows either the full or the regular map page, depending on the controller's
 * fullactive flag.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
public class changmap : MonoBehaviour {

	public GameObject nomal, full;

	public void switch_page()
	{
		if (game_controller.current.fullactive)
		{
			full.SetActive(true);
		} else
		{
			nomal.SetActive(true);
		}
		gameObject.SetActive(false);
	}
}
