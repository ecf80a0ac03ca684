using UnityEngine;

public class GroundMove : MonoBehaviour {
	private Transform _player;

	// Use this for initialization
	void Start () {
		_player = GameObject.FindWithTag("Player").transform;
	}
	
	// Update is called once per frame
	void Update () {
		if( !_player ){
			_player = Game.Instance.getPlayer().transform;
			return;
		}
		// Once the player is 200 units past this piece it jumps 400 ahead, so two pieces 200 apart
		// keep covering the ground forever.
		if( _player.position.z > transform.position.z+200 ){
			transform.position = transform.position + Vector3.forward * 400;
		}
	}
}
