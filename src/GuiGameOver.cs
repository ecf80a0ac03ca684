/*
 * Game-over panel with two touch buttons placed in front of the GUI camera. The restart button
 * calls Game.setRestart. The main-menu button reloads the SceneIngame scene instead of changing
 * the game state.
 */
using UnityEngine;

public class GuiGameOver : MonoBehaviour {
	[SerializeField]
	private LayerMask _layer;
	
	[SerializeField]
	private GameObject 	btn_restart;
	[SerializeField]
	private GameObject 	btn_mainmenu;
	
	private Camera _camera;
	// Use this for initialization
	void Start () {
		foreach( Camera i in Camera.allCameras ){
			if( i.name == "Gui Camera" ){
				_camera = i;
			}
		}
		transform.position = new Vector3(_camera.transform.position.x, _camera.transform.position.y, _camera.transform.position.z + 10);
		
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
			// Each button is matched by reference to the object the ray hit.
			if( _go == btn_restart ){
				Restart();
			}
			if( _go == btn_mainmenu ){
				MainMenu();
			}
		}
	}
	
	private void Restart(){
		Game.Instance.setRestart();
	}
	private void MainMenu(){
		// Going to the main menu is done by reloading this scene by name.
		Application.LoadLevel("SceneIngame");
	}
}
