// Stand-in for the ListPositionCtrl list control of the skin levels: list box i (child i) shows as
// unlocked, its lock cover (child 0) hidden, up to the bought count.
using UnityEngine;

public class ListPositionCtrl : MonoBehaviour {
	public static ListPositionCtrl Instance;

	void Awake() {
		Instance = this;
	}

	public void updateActive() {
		for (int i = 0; i < transform.childCount; i++) {
			transform.GetChild(i).GetChild(0).gameObject.SetActive(i > game_controller.current.num_active_skin);
		}
	}
}
