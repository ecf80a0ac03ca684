/*
 * Holds the game's prefab arrays and survives scene loads through DontDestroyOnLoad. Lookups find
 * a prefab by reading a type from a component on each candidate. getPlayer, getBoard and getGui
 * return the last match or null. getPowerUp and getSurprise return the first match or null.
 * getStreet and getObstacle pick a random prefab among the matches.
 */
using UnityEngine;
using System.Collections;

public class PrefabsList : MonoBehaviour {
	[SerializeField]
	private GameObject[] Street;
	[SerializeField]
	public GameObject StreetInicial;
	[SerializeField]
	private GameObject[] Player;
	[SerializeField]
	private GameObject[] Boards;
	[SerializeField]
	private GameObject[] Gui;
	[SerializeField]
	private GameObject[] ObstaclesComplejos;
	[SerializeField]
	private GameObject[] PowerUps;
	[SerializeField]
	private GameObject Coin;
	[SerializeField]
	private GameObject Guard;
	[SerializeField]
	private GameObject[] Surprises;
		
	// Use this for initialization
	void Start () {
		DontDestroyOnLoad(gameObject);
	}
	
	// Update is called once per frame
	void Update () {
		
	}


	public GameObject getPlayer( eCharacterType pType ){
		GameObject player = null;
		foreach( GameObject i in Player ){
			// Every prefab in Player needs a PlayerController for this loop to read its type.
			if( i.GetComponent<PlayerController>().getCharacterType() == pType ){
				player = i;
			}
		}
		return player;
	}

	public GameObject getStreet( eStreetType streetType ){
		StreetController type;
		ArrayList list = new ArrayList();
		foreach( GameObject i in Street ){
			type = i.GetComponent<StreetController>();
			if( type.StreetType == streetType ){
				list.Add(i);
			}
		}
		// At least one street prefab of the requested type must exist. Random.Range with integers
		// excludes the upper bound, so the pick stays within the list.
		return (GameObject) list[Random.Range(0,list.Count)];
	}
	public GameObject getObstacle( eStreetType streetType ){
		ObstacleController type;
		eStreetType obstacleType;
		
		// City, cityFirst, beach and forest all share the city obstacle set; any other type
		// needs obstacles of its own type or the lookup below throws on an empty list.
		if( streetType == eStreetType.city ||
			streetType == eStreetType.cityFirst || 
			streetType == eStreetType.beach || 
			streetType == eStreetType.forest ){
				obstacleType = eStreetType.city;
		}else{
			obstacleType = streetType;
		}

		ArrayList list = new ArrayList();
		foreach( GameObject i in ObstaclesComplejos ){
			type = i.GetComponent<ObstacleController>();
			if( type.StreetType == obstacleType ){
				list.Add(i);
			}
		}
		return (GameObject) list[Random.Range(0,list.Count)];
	}

	public GameObject getCoin(){
		return Coin;
	}
	public GameObject getPowerUp(ePowerUpType pType){
		foreach( GameObject i in PowerUps ){
			if( i.GetComponent<PowerUpController>().PowerUpType == pType ){
				// Returns the first match, unlike getPlayer and getBoard, which keep the last one.
				return i;
			}
		}
		return null;
	}
	public GameObject getSurprise(eSurpriseType pType){
		foreach( GameObject i in Surprises ){
			if( i.GetComponent<SurpriseController>().SurpriseType == pType ){
				return i;
			}
		}
		return null;
	}
	public GameObject getBoard( eBoardType pType ){
		GameObject board = null;
		foreach( GameObject i in Boards ){
			if( i.GetComponent<BoardController>().BoardType == pType ){
				board = i;
			}
		}
		return board;
	}
	
	public GameObject getGuard(){
		return Guard;
	}

	public GameObject getGui( string pName){
		GameObject gui = null;
		foreach( GameObject i in Gui ){
			// Matches on the prefab's object name; when names repeat, the last match is returned.
			if( i.name == pName ){
				gui = i;
			}
		}
		return gui;
	}
}
