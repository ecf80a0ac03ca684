using UnityEngine;

/// <summary>
/// Pooled coin that spins, flies toward the player once a magnet is on, and returns to the pool
/// when collected or left behind.
/// </summary>
public class CoinController : MonoBehaviour
{
	
	private bool _magnet;
	private float _velocity;
	private Transform _player;
	private Game _game;
	private bool _active;
	
	public bool Active {
		get {return _active;}
		set {_active = value;}
	}
	
	// Use this for initialization
	void Start ()
	{
		_game = Game.Instance;
		_player = _game.getPlayer().transform;
		_velocity = 20f;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (_active) {
			if (!_player) {
				_player = _game.getPlayer().transform;
				return;	
			}
			
			transform.rotation = Quaternion.Euler(new Vector3(0f, transform.rotation.eulerAngles.y + 100f * Time.deltaTime, 0f));
			
			float distancia = transform.position.z - _player.position.z;
			// The magnet only acts on coins from 5 units ahead down to 1 behind the player; a coin
			// caught once stays caught until it goes back to the pool.
			if (distancia < 5f && distancia > -1f) {
				if (_magnet) {
					// Moves at most 20 units per second toward the player.
					transform.position = Vector3.MoveTowards(transform.position, _player.position,  _velocity * Time.deltaTime);
				} else if (_game.getMagnet()) {
					_magnet = true;	
				}
			} else if (distancia < -10f) {
				deActivate();	
			}
		}
	}
	
	void OnTriggerEnter(Collider col) {

		if (col.tag == "Player") {		
			Collide();
		}
	}
	
	public void Collide() {
		_game.setCollectableCollided(ePowerUpType.coin, transform.position, gameObject);		
		deActivate();
	}
	
	private void deActivate() {
		_magnet = false;
		_game.getCoinPool().deActivateCoin(gameObject);		
	}
}
