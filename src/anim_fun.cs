using UnityEngine;

public class anim_fun : MonoBehaviour
{

	// Use this for initialization
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{

	}
	void OnDisable()
	{
		transform.GetComponent<Animator>().enabled = true;
	}
	public void stopAnim()
	{
		transform.GetComponent<Animator>().enabled = false;
	}
	public void stopAnimanddis()
	{
		transform.GetComponent<Animator>().enabled = false;
	}
}
