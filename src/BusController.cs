using UnityEngine;

/// <summary>
/// Bus that moves toward -z along a lane, spins its wheels, and stops when it hits the player.
/// </summary>
public class BusController : MonoBehaviour {
	
	[SerializeField]
	private float _velocity;
	
	[SerializeField]
	private Transform[] _wheels;
	
	private Transform _player;
	
	void Awake() {
		
		Vector3 newPosition = transform.position;
		newPosition.y = 0f;
		// Snaps to the nearest of three lanes at x = -cLaneWidth, 0 or cLaneWidth, splitting at half a lane
		// (about ±1.58).
		if (newPosition.x < -(Common.cLaneWidth / 2)) {
			newPosition.x = -Common.cLaneWidth;
		} else if (newPosition.x > Common.cLaneWidth / 2) {
			newPosition.x = Common.cLaneWidth;
		} else {
			newPosition.x = 0f;
		}
		transform.position = newPosition;
		
	}
	// Use this for initialization
	void Start () {
		_player = Game.Instance.getPlayer().transform;
		// Scaled once here, so a later setVelocity replaces the scaled value.
		_velocity *= Game.Instance.getRunSpeedFactor();
	}
	
	// Update is called once per frame
	void Update () {
		// Waits until a player exists before moving.
		if (!_player) {
			_player = Game.Instance.getPlayer().transform;
			return;
		}
		
		transform.Translate(-Vector3.forward * _velocity * Time.deltaTime);
		
		foreach(Transform wheel in _wheels) {
			// Wheel spin is 180 degrees per unit of speed, so it scales with bus speed.
			wheel.Rotate(Vector3.right * _velocity * 180f * Time.deltaTime);
		}

		
	}
	
	public void setVelocity(float pVelocity) {
		_velocity = pVelocity;
	}
	
	void OnCollisionEnter(Collision collision) {
	
		if(collision.gameObject.tag == "Player") {
			// Hitting the player halts the bus for good, since nothing here restarts it.
			_velocity = 0f;
		}
	}
}
