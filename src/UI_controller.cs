/*
 * Shows the fade object, waits 0.5 s, activates the requested page, then hides this controller's
 * own object.
 */
using UnityEngine;
using System.Collections;

public class UI_controller : MonoBehaviour 
{
	public GameObject fade;

	public void switch_page(GameObject obj_show)
    {
		fade.SetActive (true);
		StartCoroutine (faded (obj_show));
    }

	IEnumerator faded(GameObject obj_show)
	{
        yield return new WaitForSeconds(0.5f);
		obj_show.SetActive (true);
		gameObject.SetActive (false);
	}
}
