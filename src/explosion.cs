using UnityEngine;

public class explosion : MonoBehaviour {
	public float lifetime;
	// Use this for initialization
	void Start () {
		Invoke("autodestroy", lifetime);
	}

		// Update is called once per frame
	void Update () {
	
	}
	void autodestroy ()
	{
		Destroy(gameObject);
	}
}
