/*
 * Counts down _timer while offering to continue the run for a number of keys shown in Start.
 * Touching the continue button calls Game.setContinue. When the timer runs out, the game state
 * moves to showreward and this panel destroys itself. Both key texts are set once, in Start, and
 * are not refreshed afterwards.
 */
using UnityEngine;

public class GuiContinue : MonoBehaviour {
	[SerializeField]
	private LayerMask _layer;

	[SerializeField]
	private GameObject 	btn_continue;
	[SerializeField]
	private TextMesh _textTimer;
	[SerializeField]
	private TextMesh _textkeys;
	[SerializeField]
	private TextMesh _textcontinuekeys;

	[SerializeField]
	private float _timer;
	private Camera _camera;
	// Use this for initialization
	void Start () {
		foreach( Camera i in Camera.allCameras ){
			if( i.name == "Gui Camera" ){
				_camera = i;
			}
		}
		transform.position = new Vector3(_camera.transform.position.x, _camera.transform.position.y, _camera.transform.position.z + 10);

		_textcontinuekeys.text = Game.Instance.getKeysToContinue().ToString()+" keys";
		_textkeys.text = "Keys left: "+MyStore.Instance.getProductCount("keys").ToString();
	}
	
	// Update is called once per frame
	void Update () {
		leerTouch();
		// Once _timer is at or below zero, the state change and Destroy happen on every Update
		// until the object is removed. The text line below still runs on that frame.
		if( _timer > 0 ){
			_timer -= Time.deltaTime;
		}else{
			Game.Instance.GameState = eGameState.showreward;
			Destroy( this.gameObject );
		}
		// "n0" rounds to a whole number, so 2.6 seconds shows as "3".
		_textTimer.text = _timer.ToString("n0");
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
			if( _go == btn_continue ){
				Continue();
			}
		}
	}

	private void Continue(){
		Game.Instance.setContinue();
	}

}
