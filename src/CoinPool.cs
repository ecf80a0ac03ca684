/*
 * Keeps a reusable set of coin objects so spawners can place coins without instantiating one each
 * time. On Start, Init fills the pool with _quantity inactive coins; getCoin hands out the first
 * inactive coin, creating a new one when all are in use, so the pool grows but never shrinks.
 * deActivateCoin returns a coin by resetting its pose and clearing Active, the only flag that
 * marks it as free.
 */
using UnityEngine;
using System.Collections;

public class CoinPool : MonoBehaviour {
	
	[SerializeField]
	private int _quantity;
	
	GameObject coinPrefab;
	
	ArrayList _coins = new ArrayList();
	
	// Use this for initialization
	void Start () {
		Init ();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void Init () {
		// The prefab has to be set here before createCoin runs, since every new coin is cloned
		// from it.
		coinPrefab = Game.Instance.getPrefabsList().getCoin();
		
		for (int i = 0; i < _quantity; i++) {
			createCoin();
		}
	}
	
	CoinController createCoin() {
		CoinController _coin = ((GameObject)GameObject.Instantiate(coinPrefab, Vector3.zero, Quaternion.identity)).GetComponent<CoinController>();
		_coins.Add(_coin);
		_coin.Active = false;
		// Needs an ObjetcSpawner component on this same GameObject to supply the Coins container.
		_coin.transform.parent = this.GetComponent<ObjetcSpawner>().Coins.transform;
		return _coin;
	}
	
	public GameObject getCoin () {
		foreach (CoinController _coin in _coins) {
			if (!_coin.Active) {
				_coin.Active = true;
				return _coin.gameObject;
			}
		}
		
		CoinController newCoin = createCoin();
		newCoin.Active = true;
		return newCoin.gameObject;
	}
	
	public void deActivateCoin(GameObject coin) {
		// Resetting pose and parent stops a reused coin from keeping the position or parent of its
		// last spawner.
		coin.transform.position = Vector3.zero;
		coin.transform.rotation = Quaternion.identity;
		coin.GetComponent<CoinController>().Active = false;
		coin.transform.parent = this.GetComponent<ObjetcSpawner>().Coins.transform;
	}
}
