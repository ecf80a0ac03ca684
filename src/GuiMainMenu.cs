using UnityEngine;
using Market;

/// <summary>
/// Main menu screen: reads finished touches each frame and routes a tap on one of its four button
/// objects to the matching Game screen change.
/// </summary>
public class GuiMainMenu : MonoBehaviour {
	
	[SerializeField]
	private LayerMask _layer;
	[SerializeField]
	private GameObject btn_play;
	[SerializeField]
	private GameObject btn_character;
	[SerializeField]
	private GameObject btn_board;
	[SerializeField]
	private GameObject btn_store;
	
	private Camera _camera;
	
	// Use this for initialization
	void Start () {
		// The last camera named "Gui Camera" wins; if none exists, _camera stays null and the next
		// line throws.
		foreach(Camera camera in Camera.allCameras) {
			if(camera.name == "Gui Camera") {
				_camera = camera;	
			}
		}
		
		// Placed 10 units in front of the GUI camera so the 20-unit touch ray reaches the buttons.
		transform.position = new Vector3(_camera.transform.position.x, _camera.transform.position.y, _camera.transform.position.z + 10f);
	}
	
	// Update is called once per frame
	void Update () {
		leerTouch ();
	}
	
	void leerTouch() {
		// Escape (the Android back key) quits the app from this screen.
		if (Input.GetKeyDown (KeyCode.Escape)) {
			Application.Quit();	
		}
		
		//Recorro la coleccion de touch 
		foreach (Touch touch in Input.touches) {
			Vector3 position = Vector3.zero;
			position.x = touch.position.x;
			position.y = touch.position.y;
			//Si el actual a terminado (se solto el dedo)
			if(touch.phase == TouchPhase.Ended){
				OnPointerEnded(position);
			}
		}
	}
	
	void OnPointerEnded(Vector3 position) {
		RaycastHit hit = new RaycastHit();
		
		//DETECTA EL OBJETO QUE ESTA BAJO EL RAYO DEL TOUCH EN UN RANGO DE 20 UNIDADES
		if (Physics.Raycast (_camera.ScreenPointToRay(position), out hit, 20, _layer.value)) {
			//RECOJO EL GAMEOBJECT BAJO EL RAYO DEL TOUCH
			GameObject goUnderTouch = hit.transform.gameObject;
			
			if (goUnderTouch == btn_play) {
				Play();
			}
			if (goUnderTouch == btn_character) {
				SelectCharacter();
			}
			if (goUnderTouch == btn_board) {
				SelectBoard();
			}
			if (goUnderTouch == btn_store) {
				Store();
			}
		}
	}
	
	void SelectBoard() {
		Game.Instance.setBoardSelection();
	}
	
	void SelectCharacter() {
		Game.Instance.setCharacterSelection();
	}
	
	void Play() {
		Game.Instance.setPlay();
	}
	
	void Store() {
		Game.Instance.setStore();
	}
}
