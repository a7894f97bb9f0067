/*
 * Manages four free-coin buttons that are children of this object. A child shows its claimed state
 * once its "free"+index key is nonzero. A click marks it claimed, shows a thank-you popup and
 * passes the id to the controller.
 */
using UnityEngine;
using UnityEngine.UI;

public class freescripts : MonoBehaviour {
	public GameObject pop;
	// Use this for initialization
	void Start () {
		load();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	void load()
	{
		// Child i matches key "free"+i. Grandchild 2 is the unclaimed view and grandchild 3 is the
		// claimed view.
		for (int i = 0; i < 4; i++) {
			if (PlayerPrefs.GetInt("free" + i) != 0)
			{
				transform.GetChild(i).GetChild(2).gameObject.SetActive(false);
				transform.GetChild(i).GetChild(3).gameObject.SetActive(true);
			}
		}
	}
	public void click(int id)
	{
		if (PlayerPrefs.GetInt("free" + id) == 0 && id != 4)
		{
			transform.GetChild(id).GetChild(2).gameObject.SetActive(false);
			transform.GetChild(id).GetChild(3).gameObject.SetActive(true);
			pop.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = "You got 500 coins\nThanks!";
			pop.SetActive(true);
		}
		// Runs for every id, claimed or not, so the controller's per-id action still happens; only
		// the controller adds the coins.
		game_controller.current.freecoins(id);
	}
}
