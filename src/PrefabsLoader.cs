using UnityEngine;

/// <summary>
/// Holds a serialized prefab list and has no behaviour of its own.
/// </summary>
public class PrefabsLoader : MonoBehaviour {
	[SerializeField]
	private GameObject[] List;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
