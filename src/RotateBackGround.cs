using UnityEngine;

public class RotateBackGround : MonoBehaviour
{
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// 45 degrees per second around z, tied to real frame time.
		transform.Rotate(new Vector3(0f, 0f, 45f) * Time.deltaTime);
	}
}
