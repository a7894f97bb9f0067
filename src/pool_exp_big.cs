/*
 * Scene-wide pool of one prefab, reached through the static cur set in Awake. Start creates
 * pooledAmount inactive children, and removeObject deactivates an object and reparents it here.
 */
using UnityEngine;

public class pool_exp_big : MonoBehaviour {
	public static pool_exp_big cur;
	public GameObject PooledPrefab;
	public Transform target;
	public int pooledAmount;

	void Awake(){
		cur = this;
	}

	void Start () {
		for (int i = 0; i < pooledAmount; ++i) 
		{
			GameObject Obj = Instantiate (PooledPrefab);
			Obj.transform.SetParent (transform);
			Obj.SetActive (false);
		}
	}

	/// <summary>
	/// The first child is not detached here, so two calls without moving it return the same object.
	/// An empty pool returns a new, unparented instance.
	/// </summary>
	public GameObject getObject(){
		if (transform.childCount != 0) {
			return transform.GetChild (0).gameObject;
		}

		return Instantiate (PooledPrefab);
	}

	public void removeObject(GameObject obj){
		obj.SetActive (false);
		obj.transform.SetParent (transform);
	}
}
