/*
 * Turns touches into per-frame movement flags on cControls. Update first clears every flag and
 * then sets them again from this frame's touches. In gestures mode a swipe from the touch start
 * sets one direction; otherwise holding a direction button sets it. Any mode can report a double
 * tap, and the pause and reset buttons act when a touch ends.
 */
using UnityEngine;

public class GuiHud : MonoBehaviour {
	[SerializeField]
	private LayerMask 		_layer;

	[SerializeField]
	private GameObject		btn_up;
	[SerializeField]
	private GameObject		btn_down;
	[SerializeField]
	private GameObject		btn_left;
	[SerializeField]
	private GameObject		btn_right;
	[SerializeField]
	private GameObject		btn_pause;
	[SerializeField]
	private GameObject		btn_reset;
	[SerializeField]
	private GameObject		_directionButtons;
	
	[SerializeField]
	private int MinTouchDesplazamiento = 35;
	[SerializeField]
	private float MaxTouchDoubleTapTimer = 0.5f;

	private eInputMode 		_inputMode;
	private float 			_firstX;
	private float			_firstY;
	private bool 			_firstTouched;
	private float 			_doubleTapTimer;

	private Camera 			_camera;

	// Use this for initialization
	void Start () {		
		foreach( Camera i in Camera.allCameras ){
			if( i.name == "Gui Camera" ){
				_camera = i;
			}
		}
		transform.position = new Vector3(_camera.transform.position.x, _camera.transform.position.y, _camera.transform.position.z + 10);

		// Configuration is marked as in-game when the HUD starts.
		Configuration.Instance.setInGame();

		_inputMode 									= Configuration.Instance.getInputMode();
		_firstTouched 								= false;
		// Gestures mode hides the on-screen direction buttons.
		if( _inputMode == eInputMode.gestures ){
			_directionButtons.SetActive( false );
		}

		_doubleTapTimer								= 0;
	}
	
	// Update is called once per frame
	void Update () {
		// Because the flags are cleared here, each one holds only for frames in which a touch sets
		// it again.
		cControls.left 			= false;
		cControls.right			= false;
		cControls.up 			= false;
		cControls.down 			= false;
		cControls.doubleTap 	= false;

		leerTouch();
		leerAcelerometro();

	}
	
	private void leerTouch(){
		if (Input.GetKeyDown(KeyCode.Escape)){
			Application.Quit();
		}

		// The double-tap window decays toward 0, and 0 means no tap is pending.
		if( _doubleTapTimer > 0 ){
			_doubleTapTimer -= Time.deltaTime;
		}else{
			_doubleTapTimer = 0;
		}

		foreach (Touch i in Input.touches){
			
			Vector3 pos = Vector3.zero;
			pos.x = i.position.x;
			pos.y = i.position.y;
			// Began
			if (i.phase == TouchPhase.Began){
				OnPointerBegan( pos );
			}

			// Ended
			if (i.phase == TouchPhase.Ended){

				OnPointerEnded( pos ) ;

			}

			// This runs for every touch in every phase, including the frames of Began and Ended.
			OnPointerDown( pos );
		}
	}

	private void OnPointerBegan(Vector3 position){
		// The first tap opens a 0.5-second window, and a second touch that begins within it sets
		// doubleTap and closes the window.
		if( _doubleTapTimer == 0 ){
			_doubleTapTimer = MaxTouchDoubleTapTimer;
		}else{
			_doubleTapTimer = 0;
			cControls.doubleTap = true;
		}

		if( _inputMode == eInputMode.gestures ){
			_firstX = position.x;
			_firstY = position.y;
			_firstTouched = true;
		}
	}

	private void OnPointerEnded(Vector3 position){
		RaycastHit hit = new RaycastHit();

		//create a ray cast and set it to the mouses cursor position in game
		if (Physics.Raycast(_camera.ScreenPointToRay(position), out hit, 20, _layer) ){
			GameObject _go = hit.transform.gameObject;
			if( _go == btn_pause ){
				setPause();
			}
			if( _go == btn_reset ){
				setReset();
			}
		}
	}

	private void OnPointerDown(Vector3 position){
		if( _inputMode == eInputMode.gestures ){
			if( _firstTouched ){

				// Vertical checks come before horizontal ones. For example, a start of (100,100)
				// and a current point of (150,60) give dy -40 < -35, so down wins even though dx
				// is 50. Clearing _firstTouched limits one gesture to one direction. Zeroing the
				// timer keeps a swipe from counting as the first tap of a double tap.
				if( position.y - _firstY < -MinTouchDesplazamiento ){
					cControls.down = true;
					_firstTouched = false;
					_doubleTapTimer = 0;
				}else{
					if( position.y - _firstY > MinTouchDesplazamiento ){
						cControls.up = true;
						_firstTouched = false;
						_doubleTapTimer = 0;					
					}else{
						if( position.x - _firstX < -MinTouchDesplazamiento ){
							cControls.left = true;
							_firstTouched = false;
							_doubleTapTimer = 0;
						}else{
							if( position.x - _firstX > MinTouchDesplazamiento ){
								cControls.right = true;
								_firstTouched = false;
								_doubleTapTimer = 0;
							}
						};
					};
				};

			}
		}else{
			// In button mode a held finger sets the flag again on every frame it stays over a
			// button.
			RaycastHit hit = new RaycastHit();

			//create a ray cast and set it to the mouses cursor position in game
			if (Physics.Raycast(_camera.ScreenPointToRay(position), out hit, 20, _layer) ){
				GameObject _go = hit.transform.gameObject;
				if( _go == btn_left ){
					cControls.left = true;
				}
				if( _go == btn_right ){
					cControls.right = true;
				}
				if( _go == btn_up ){
					cControls.up = true;
				}
				if( _go == btn_down ){
					cControls.down = true;
				}
			}
		}
	}

	private void leerAcelerometro(){
	}

	private void leerEjes(){
		// Maps the sign of each input axis to one direction flag per axis.
		if (Input.GetAxis("Horizontal") > 0){
			cControls.right = true;
		}else if( Input.GetAxis("Horizontal") < 0 ){
			cControls.left = true;
		}
		if (Input.GetAxis("Vertical") > 0){
			cControls.up = true;
		}else if( Input.GetAxis("Vertical") < 0 ){
			cControls.down = true;
		}
	}

	private void back(){
		setPause();
	}

	private void setReset(){
		Application.LoadLevel("SceneIngame");
	}
	private void setPause(){
		// Freezes game time, spawns the pause GUI by name from PrefabsList, and then removes this
		// HUD.
		Time.timeScale = 0;
		Instantiate( GameObject.Find("PrefabsList").GetComponent<PrefabsList>().getGui("GuiPause")  );
		Destroy( this.gameObject );
	}
}
