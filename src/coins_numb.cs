/*
 * Each physics step, shows a dot-grouped number: the controller's coins for an object named
 * "coins", or its own regrouped text for one named "bank".
 */
using UnityEngine;
using TMPro;
public class coins_numb : MonoBehaviour {
	// Use this for initialization
	void Start () {
		
	}
	void FixedUpdate()
	{
		if (name == "coins")
		{
			
			GetComponent<TextMeshProUGUI>().text = convertnumber(game_controller.current.coins.ToString());
		}
		if (name == "bank")
		{
			GetComponent<TextMeshProUGUI>().text = convertnumber(GetComponent<TMP_Text>().text.Replace(".", string.Empty));
		}
	}
	/// <summary>
	/// Inserts a dot every three digits from the right. For example, "1234567" gets a dot at 4 and
	/// then at 1, giving "1.234.567".
	/// </summary>
	private string convertnumber(string numb)
	{
		string res = numb;
		for (int i = numb.Length - 3; i > 0; i -= 3)
		{
			res = res.Insert(i, ".");
		}
		return res;
	}
}
