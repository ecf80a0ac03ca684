/*
 * Lays out a run of coins starting at its own position, one step per frame, in a straight line or
 * along a jump arc, in one lane or in all three. setSpawnCoins runs on Start and is public so it
 * can be called again. It drops the start point to the ground with a downward ray, snaps it to a
 * lane and resets the count and jump speed. Update then places one step per frame until the count
 * passes MaxCoins. Coins come from the game's CoinPool and are parented under this object.
 */
using UnityEngine;

public class CoinSpawner : MonoBehaviour
{
	
	[SerializeField]
	private bool Jump;
	[SerializeField]
	private bool AllLanes;
	[SerializeField]
	private int MaxCoins;
	
	private GameObject _coins;
	private float _forwardSpeed;
	private bool _spawnCoins;
	private float _verticalSpeedJump;
	private Vector3 _coinsPosition;
	private int _coinsCount;
	private float _avanceDelta = 0.1f;
	
	
	// Use this for initialization
	void Start () {
		_coins = this.gameObject;
		
		setSpawnCoins();
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (_spawnCoins) {
			spawnCoins();
		}
	}
	
	void spawnCoins() { 
		// The first step (count 0) skips the vertical part, so the arc starts at ground level.
		// Each later step steps the motion forward by 0.1 of a time unit: with _forwardSpeed 20,
		// coins sit 2 units apart along z.
		if (_coinsCount > 0 && Jump) {
			_verticalSpeedJump -= Common.cGravity * _avanceDelta;
			_coinsPosition += new Vector3(0f, _verticalSpeedJump * _avanceDelta, _forwardSpeed * _avanceDelta);
		} else {
			_coinsPosition += new Vector3(0f, 0f, _forwardSpeed * _avanceDelta);	
		}
		
		GameObject coin;
		if (AllLanes) {
			coin = Game.Instance.getCoinPool().getCoin();
			coin.transform.position = _coinsPosition;	
			coin.transform.parent = _coins.transform;
			
			coin = Game.Instance.getCoinPool().getCoin();
			// Side lanes are one lane width (about 3.17) either side of the centre.
			coin.transform.position = _coinsPosition + Vector3.left * Common.cLaneWidth;	
			coin.transform.parent = _coins.transform;
			
			coin = Game.Instance.getCoinPool().getCoin();
			coin.transform.position = _coinsPosition + Vector3.right * Common.cLaneWidth;	
			coin.transform.parent = _coins.transform;
		}else {
			coin = Game.Instance.getCoinPool().getCoin();
			coin.transform.position = _coinsPosition;	
			coin.transform.parent = _coins.transform;
		}
		
		_coinsCount++;
		// The count is checked after increment with >, so MaxCoins + 1 steps are placed; MaxCoins
		// 3 gives 4 rows.
		if (_coinsCount > MaxCoins) {
			_spawnCoins = false;	
		}
	}
	
	public void setSpawnCoins () {
		_spawnCoins = true;
		_coinsCount = 0;
		// The speed sqrt(2·h·g) is the launch speed that peaks at height h under gravity g, so the
		// coin arc rises to the game's jump height.
		_verticalSpeedJump = Mathf.Sqrt(2 * Game.Instance.getJumpHeight() * Common.cGravity);
		_coinsPosition = this.transform.position;
		Vector3 posicionRayo = this.transform.position + Vector3.up * 0.5f + Vector3.forward * 0.25f;
		RaycastHit salida;
		
		// Starts 0.5 above and 0.25 ahead, casting at most 5 units down; with no hit, the
		// spawner's own position is kept.
		if (Physics.Raycast(new Ray(posicionRayo, Vector3.down), out salida, 5)) {
			_coinsPosition = salida.point;
			// Parenting to whatever was hit makes the spawner move with that object.
			this.transform.parent = salida.transform;
		}	
		
		if (AllLanes) {
			// Only the centre lane is set here; the two side coins are offset from it when placed.
			_coinsPosition.x = 0;	
		} else {
			Vector3 newPosition = _coinsPosition;
			if (newPosition.x < -(Common.cLaneWidth / 2)) {
				newPosition.x = -Common.cLaneWidth;
			} else if (newPosition.x > Common.cLaneWidth / 2) {
				newPosition.x = Common.cLaneWidth;
			} else {
				newPosition.x = 0f;
			}
			_coinsPosition = newPosition;
		}
		
		_forwardSpeed = 20f;
	}
}
