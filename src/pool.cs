using UnityEngine;

/// <summary>
/// Idle instances are kept as inactive children. getObject neither detaches nor activates the
/// child, so callers must do both or they get the same one again.
/// </summary>
public class pool : MonoBehaviour {
	public GameObject PooledPrefab;
	public int pooledAmount;
	// Use this for initialization
	void Start () {
		for (int i = 0; i < pooledAmount; ++i) 
		{
			GameObject Obj = Instantiate (PooledPrefab);
			Obj.transform.SetParent (transform);
			Obj.SetActive (false);
		}
	}

	public GameObject getObject(){
		if (transform.childCount != 0) {
			return transform.GetChild (0).gameObject;
		}

		// When the pool is empty, the new instance has no parent until removeObject.
		return Instantiate (PooledPrefab);
	}

	/// <summary>
	/// The pool object among those tagged tag, whose projectiles carry the same tag.
	/// </summary>
	public static GameObject findPool(string tag){
		foreach (GameObject obj in GameObject.FindGameObjectsWithTag (tag)) {
			if (obj.GetComponent<pool> () != null) {
				return obj;
			}
		}
		return null;
	}

	public void removeObject(GameObject obj){
		obj.SetActive (false);
		obj.transform.SetParent (transform);
	}
}
