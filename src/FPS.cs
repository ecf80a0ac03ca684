using UnityEngine;

/// <summary>
/// Shows frames counted over each period of just over one second.
/// </summary>
public class FPS : MonoBehaviour {

	float _timer;
	int _fps;
	[SerializeField] TextMesh text;

	// Use this for initialization
	void Start () {
		_timer = 0.0f;
		_fps = 0;
	}
	
	// Update is called once per frame
	void Update () {
		_timer += Time.deltaTime;
		_fps += 1;

		if(_timer > 1.0f)
		{
			// Resetting to 0 instead of subtracting drops the overshoot, so the count is
			// approximate.
			_timer = 0.0f;
			if(text != null)
				text.text = _fps.ToString();
			_fps = 0;
		}
	}
}
