/*
 * Shows a character model in front of the GUI camera and lets the player browse four characters
 * and their skins, buy them or select them. Touches that end are ray cast against the buttons, as
 * on the other menus. Character browsing moves _characterIndex around the fixed _characterOrder
 * ring, and createCharacter rebuilds the model. Skin browsing goes through showSkin, which only
 * changes the preview. Configuration changes only in SelectCharacter and SelectSkin, and Back puts
 * the configured skin back on the model before leaving.
 */
using UnityEngine;

public class GuiCharacterSelection : MonoBehaviour {
	[SerializeField]
	private LayerMask 		_layer;

	[SerializeField]
	private GameObject		btn_back;

	//Characters buttons
	[SerializeField]
	private GameObject		btn_nextCharacter;
	[SerializeField]
	private GameObject		btn_prevCharacter;
	[SerializeField]
	private GameObject		btn_buyCharacter;
	[SerializeField]
	private GameObject		btn_SelectCharacter;

	//Skins buttons
	[SerializeField]
	private GameObject		btn_skin0;
	[SerializeField]
	private GameObject		btn_skin1;
	[SerializeField]
	private GameObject		btn_buySkin;
	[SerializeField]
	private GameObject		btn_SelectSkin;

	//Store buttons
	[SerializeField]
	private GameObject		btn_store;

	private Camera 			_camera;
	private GameObject 		_character;
	/// <summary>
	/// This is the character being previewed; it becomes the configured one only in
	/// SelectCharacter.
	/// </summary>
	private eCharacterType	_currentCharactertType;
	/// <summary>
	/// This is the skin shown on the preview; it may be neither owned nor selected.
	/// </summary>
	private eSkinType 		_skinType;

	private int 		_characterIndex;
	/// <summary>
	/// This is the browse ring; NextCharacter and PrevCharacter wrap within its four entries.
	/// </summary>
	private eCharacterType[] _characterOrder = new eCharacterType[4];
	
	// Use this for initialization
	void Start () {
		foreach( Camera i in Camera.allCameras ){
			if( i.name == "Gui Camera" ){
				_camera = i;
			}
		}
		transform.position = new Vector3(_camera.transform.position.x, _camera.transform.position.y, _camera.transform.position.z + 10);
	
		_characterOrder[0] = eCharacterType.character1;
		_characterOrder[1] = eCharacterType.character2;
		_characterOrder[2] = eCharacterType.character3;
		_characterOrder[3] = eCharacterType.character4;

		_currentCharactertType 		= Configuration.Instance.getCharacterType();
		// Skins are stored per character, so the lookup needs the character type.
		_skinType 					= Configuration.Instance.getSkinType( _currentCharactertType );

		// If the configured character is not in the ring, _characterIndex keeps its default of 0,
		// so the first NextCharacter moves to index 1.
		for( int i=0; i<_characterOrder.Length; i++ ){
			if( _characterOrder[i] == _currentCharactertType ){
				_characterIndex = i;
			}
		}

		createCharacter();

		

	}
	
	// Update is called once per frame
	void Update () {
		leerTouch();
	}

	private void leerTouch(){
		if (Input.GetKeyDown(KeyCode.Escape)){
			Application.Quit();
		}
		
		foreach (Touch i in Input.touches){
			
			Vector3 pos = Vector3.zero;
			pos.x = i.position.x;
			pos.y = i.position.y;
			
			// Ended
			if (i.phase == TouchPhase.Ended){
				
				OnPointerEnded( pos ) ;
				
			}
		}
	}
	
	private void OnPointerEnded(Vector3 position){
		RaycastHit hit = new RaycastHit();
		
		//create a ray cast and set it to the mouses cursor position in game
		if (Physics.Raycast(_camera.ScreenPointToRay(position), out hit, 20, _layer) ){
			GameObject _go = hit.transform.gameObject;
			if( _go == btn_back ){
				Back();
			}

			//characters
			if( _go == btn_nextCharacter ){
				NextCharacter();
			}
			if( _go == btn_prevCharacter ){
				PrevCharacter();
			}
			if( _go == btn_SelectCharacter ){
				SelectCharacter();
			}
			if( _go == btn_buyCharacter ){
				BuyCharacter();
			}


			//skins
			if( _go == btn_skin0 ){
				showSkin(eSkinType.skin0);
			}
			if( _go == btn_skin1 ){
				showSkin(eSkinType.skin1);
			}
			if( _go == btn_SelectSkin ){
				SelectSkin();
			}
			if( _go == btn_buySkin ){
				BuySkin();
			}

			//store
			if( _go == btn_store ){
				Store();
			}

		}
	}

	private void createCharacter(){
		if( _character ){
			Destroy( _character );
		}
		// The model is placed 2 units below and 1 unit beyond the menu origin, turned 200 degrees
		// about Y, and then scaled to 3.
		_character = (GameObject) Instantiate( Game.Instance.getPrefabsList().getPlayer( _currentCharactertType), transform.position - Vector3.up*2 + Vector3.forward, Quaternion.Euler(0,200,0) );
		_character.transform.parent = transform;
		_character.transform.localScale = new Vector3(3,3,3);
		_character.GetComponent<PlayerController>().setAnimateReward();

		showButtonsCharacter();
		// _skinType is not reset when the character changes. Viewing skin1 and then pressing next
		// therefore shows the next character wearing skin1.
		showSkin(_skinType);
	}

	private void showButtonsCharacter(){
		bool isBought 					= MyStore.Instance.FindProductCharacter( _currentCharactertType ).IsBought();
		btn_buyCharacter.SetActive( !isBought );
		// This follows the same rule as the skin buttons: buy when unowned, select when owned but
		// not configured.
		btn_SelectCharacter.SetActive(  isBought && _currentCharactertType != Configuration.Instance.getCharacterType() );
	}

	private void SelectCharacter(){
		Configuration.Instance.setCharacterType( _currentCharactertType );
		btn_SelectCharacter.SetActive( false );
		Game.Instance.createPlayer();
	}

	private void NextCharacter(){
		// Wraps forward; for example, index 3 goes to 0.
		if( _characterIndex < _characterOrder.Length-1 ){
			_characterIndex++;
		}else{
			_characterIndex = 0;
		}
		_currentCharactertType = _characterOrder[_characterIndex];

		createCharacter();
	}

	private void PrevCharacter(){
		// Wraps backward; for example, index 0 goes to 3.
		if( _characterIndex > 0 ){
			_characterIndex--;
		}else{
			_characterIndex = _characterOrder.Length - 1;
		}
		_currentCharactertType = _characterOrder[_characterIndex];
		createCharacter();
	}

	private void BuyCharacter(){
		Debug.Log(MyStore.Instance );
		MyStore.Instance.BuyCharacter( _currentCharactertType, BuyCharacterSuccess );
	}

	private void BuyCharacterSuccess( Market.ITransaction transaction ){
		Debug.Log("BuyCharacterSuccess(): " + transaction.Product.Id);
		SelectCharacter();
		showButtonsCharacter();
	}
	
	private void showSkin( eSkinType pType ){
		_skinType = pType;
		// This changes only the preview; nothing is saved until SelectSkin.
		_character.GetComponent<PlayerController>().setSkin(pType);
		showButtonsSkins();
	}

	private void SelectSkin(){
		Configuration.Instance.setSkinType(_currentCharactertType,_skinType);
		btn_SelectSkin.SetActive( false );
	}

	private void showButtonsSkins(){
		// Skin buttons also need the character itself to be owned, so an unowned character shows
		// neither skin button.
		bool isBought 					= MyStore.Instance.FindProductCharacter( _currentCharactertType ).IsBought();
		bool isSkinBought;
		// skin0 counts as owned without asking the store.
		if( _skinType == eSkinType.skin0 ){
			isSkinBought = true;
		}else{
			isSkinBought = MyStore.Instance.FindProductCharacterSkin( _currentCharactertType, _skinType ).IsBought();
		}
		btn_buySkin.SetActive( !isSkinBought && isBought );
		// Example: with the character owned, skin1 owned and skin0 configured, Select shows and
		// Buy hides. If skin1 is unowned, the reverse happens.
		btn_SelectSkin.SetActive(  isSkinBought && isBought && _skinType != Configuration.Instance.getSkinType(_currentCharactertType) );
	}

	private void BuySkin(){
		MyStore.Instance.BuyCharacterSkin( _currentCharactertType, _skinType, BuySkinSuccess );
	}

	/// <summary>
	/// After a purchase the skin is saved as selected, so the refresh that follows hides both skin
	/// buttons.
	/// </summary>
	private void BuySkinSuccess( Market.ITransaction transaction ){
		Debug.Log("BuySkinSuccess(): " + transaction.Product.Id);
		SelectSkin();
		showButtonsSkins();
	}

	
	private void Back(){
		// An unselected skin previewed with showSkin would otherwise stay on the model.
		_character.GetComponent<PlayerController>().setSkin(Configuration.Instance.getSkinType(_currentCharactertType));
		Game.Instance.setMainMenu();
	}

	private void Store(){
		Game.Instance.setStore();
	}
}
