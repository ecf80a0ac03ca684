/*
 * Shows one board model in front of the GUI camera and lets the player browse board types, buy
 * them or make one the configured board. Each frame Update calls leerTouch, which passes each
 * finished touch to OnPointerEnded; that casts a ray and runs whichever button handler matches the
 * hit object. _currentBoardType is the board being browsed and can differ from the one stored in
 * Configuration. createBoard rebuilds the model and refreshes the buy and select buttons after
 * every change of _currentBoardType.
 */
using UnityEngine;

public class GuiBoardSelection : MonoBehaviour {
	[SerializeField]
	private LayerMask 		_layer;

	[SerializeField]
	private GameObject		btn_back;
	[SerializeField]
	private GameObject		btn_nextBoard;
	[SerializeField]
	private GameObject		btn_prevBoard;
	[SerializeField]
	private GameObject		btn_buyBoard;
	[SerializeField]
	private GameObject		btn_SelectBoard;
	[SerializeField]
	private GameObject		btn_store;

	private Camera 			_camera;
	private GameObject 		_Board;
	private eBoardType		_currentBoardType;
	
	// Use this for initialization
	void Start () {
		foreach( Camera i in Camera.allCameras ){
			if( i.name == "Gui Camera" ){
				_camera = i;
			}
		}
		// The menu sits 10 units in front of the GUI camera, which is within the 20-unit reach of
		// the ray cast in OnPointerEnded.
		transform.position = new Vector3(_camera.transform.position.x, _camera.transform.position.y, _camera.transform.position.z + 10);

		// Browsing starts on the configured board, so showButtons hides the select button at
		// first.
		_currentBoardType = Configuration.Instance.getBoardType();
		createBoard();
	}
	
	// Update is called once per frame
	void Update () {
		leerTouch();
		rotateBoard();
	}

	private void leerTouch(){
		if (Input.GetKeyDown(KeyCode.Escape)){
			Application.Quit();
		}

		// Only the Ended phase acts, so a button fires once, when the finger lifts.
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
			if( _go == btn_nextBoard ){
				NextBoard();
			}
			if( _go == btn_prevBoard ){
				PrevBoard();
			}
			if( _go == btn_SelectBoard ){
				SelectBoard();
			}
			if( _go == btn_buyBoard ){
				BuyBoard();
			}
			if( _go == btn_store ){
				Store();
			}
		}
	}

	private void rotateBoard(){
	}

	private void createBoard(){
		// Destroying the previous model first keeps a single board under this menu.
		if( _Board ){
			Destroy( _Board );
		}
		_Board = (GameObject) Instantiate( Game.Instance.getPrefabsList().getBoard( _currentBoardType ), transform.position + Vector3.forward, Quaternion.Euler(-90,0,0) );
		_Board.transform.parent = transform;
		_Board.transform.localScale = new Vector3(10,10,10);

		showButtons();
	}

	private void showButtons(){
		// Buy is shown only for an unowned board. Select is shown only for an owned board that is
		// not already configured, so an owned board that is already configured shows neither
		// button.
		bool isBought 					= MyStore.Instance.FindProductBoard( _currentBoardType ).IsBought();
		btn_buyBoard.SetActive( !isBought );
		btn_SelectBoard.SetActive(  isBought && _currentBoardType != Configuration.Instance.getBoardType() );
	}

	private void SelectBoard(){
		Configuration.Instance.setBoardType( _currentBoardType );
		btn_SelectBoard.SetActive( false );
		Game.Instance.createPlayer();
	}

	
	private void Back(){
		Game.Instance.setMainMenu();
	}

	private void Store(){
		Game.Instance.setStore();
	}

	private void NextBoard(){
		// Steps through the enum by its integer value and wraps at max. For example, if max were
		// 3, board2 becomes 3 and then wraps to board0. The board values must therefore run
		// contiguously from board0 up to max.
		int aux = (int) _currentBoardType;
		aux++;
		_currentBoardType = (eBoardType) aux;
		if( _currentBoardType == eBoardType.max ){
			_currentBoardType = eBoardType.board0;
		}
		createBoard();
	}

	private void PrevBoard(){
		if( _currentBoardType != eBoardType.board0 ){
			int aux = (int) _currentBoardType;
			aux--;
			_currentBoardType = (eBoardType) aux;
		}else{
			// Wraps to the last board, the one just before max.
			int aux = (int) eBoardType.max;
			aux--;
			_currentBoardType = (eBoardType) aux;
		}
		
		createBoard();
	}

	private void BuyBoard(){
		MyStore.Instance.BuyBoard( _currentBoardType, BuyBoardSuccess );
	}
	
	/// <summary>
	/// After a purchase the board becomes the configured one, so the showButtons call that follows
	/// hides both buttons.
	/// </summary>
	private void BuyBoardSuccess( Market.ITransaction transaction ){
		Debug.Log("BuyBoardSuccess(): " + transaction.Product.Id);
		SelectBoard();
		showButtons();
	}

}
