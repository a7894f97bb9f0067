/*
 * Moves a pickup left at 500 units per second in local space and destroys it when it touches a
 * trigger tagged "border".
 */
using UnityEngine;

public class itemsScript : MonoBehaviour {

	
	void Start () {
		
	}
	
	void Update () {
		move();
	}
	void move()
	{
		transform.localPosition =new Vector2(transform.localPosition.x+ -500*Time.deltaTime,transform.localPosition.y);
	}
	private void OnTriggerEnter2D(Collider2D other)
	{
		if (other.gameObject.tag == "border")
		{
			Destroy(this.gameObject);
		}
	}
}
