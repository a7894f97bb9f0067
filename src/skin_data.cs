/*
 * Holds an Inspector-editable array of data entries, each a power and price pair.
 */
using UnityEngine;

public class skin_data : MonoBehaviour {
	public data[] skindata;
}
