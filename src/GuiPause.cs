using UnityEngine;

/// <summary>
/// Pause screen: resumes play or returns to the main menu, and in both cases restores time scale
/// first.
/// </summary>
public class GuiPause : MonoBehaviour {
	
	[SerializeField]
	private LayerMask _layer;
	[SerializeField]
	private GameObject btn_resume;
	[SerializeField]
	private GameObject btn_mainmenu;
	
	private Camera _camera;
	
	// Use this for initialization
	void Start () {
		foreach(Camera camera in Camera.allCameras) {
			if(camera.name == "Gui Camera") {
				_camera = camera;	
			}
		}
		
		
		// Sits 10 units in front of the GUI camera, inside the 20-unit ray range.
		transform.position = new Vector3(_camera.transform.position.x, _camera.transform.position.y, _camera.transform.position.z + 10f);
	}
	
	// Update is called once per frame
	void Update () {
		leerTouch ();
	}
	
	void leerTouch() {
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
			
			if (goUnderTouch == btn_resume) {
				Resume();
			}
			if (goUnderTouch == btn_mainmenu) {
				MainMenu();
			}
		}
	}
	
	void Resume() {
		// Time.timeScale must go back to 1 before leaving, or gameplay stays frozen.
		Time.timeScale = 1f;
		Game.Instance.changeGui("GuiHud");
	}
	
	void MainMenu() {
		Time.timeScale = 1f;
		// Reloading the scene rebuilds all game state, which is how the main menu is reached.
		Application.LoadLevel ("SceneIngame");
	}
}
