/*
 * Shows the level number taken from lv's name, after removing ")" and the first six characters.
 */
using UnityEngine;
using UnityEngine.UI;

public class levelboss : MonoBehaviour {
	public GameObject lv;
	void Start()
	{
		string s2 = lv.name.Replace(")", string.Empty);
		s2 = s2.Substring(6);
		GetComponent<Text>().text = s2;
	}
	void Update()
	{
	}
}
