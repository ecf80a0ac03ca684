/*
 * Shows the end-of-run screen before the game-over state. Start puts it 10 units in front of the
 * GUI camera. If a surprise was collected, it shows the reward box first and remembers whether a
 * new record must follow. With no surprise but a new record, it shows the record at once. A
 * finished touch is raycast up to 20 units against _layer. Each press of the resume button moves
 * one step on: to the pending record if there is one, otherwise to the showgameover state.
 */
using UnityEngine;

public class GuiRewards : MonoBehaviour
{
	
	[SerializeField]
	private LayerMask _layer;
	[SerializeField]
	private GameObject btn_resume;
	[SerializeField]
	private TextMesh _textTitulo;
	
	private Camera _camera;
	private GameObject _player;
	private GameObject _reward;
	private bool _showNewRecord;
	
	// Use this for initialization
	void Start () {
		// With several cameras named "Gui Camera", the last one listed wins.
		foreach(Camera camera in Camera.allCameras) {
			if (camera.name == "Gui Camera") {
				_camera = camera;	
			}
		}
		
		transform.position = new Vector3(_camera.transform.position.x, _camera.transform.position.y, _camera.transform.position.z + 10f);
		
		_showNewRecord = false;
		
		// A surprise takes priority; the record is deferred through _showNewRecord rather than
		// shown together with the reward.
		if (Game.Instance.SurpriseCollected) {
			if (Game.Instance.NewRecord) {
				_showNewRecord = true;
			}
			showReward();
		} else if (Game.Instance.NewRecord) {
			showNewRecord();		
		}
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
		}
	}
	
	void Resume() {
		// The flag is cleared before showing the record, so the next press sets the game-over
		// state.
		if (_showNewRecord) {
			_showNewRecord = false;
			showNewRecord();
		} else {
			Game.Instance.GameState = eGameState.showgameover;
		}
	}
	
	void showNewRecord() {
		// Removes the reward box when the record follows a reward, so the two models do not share
		// the screen.
		if (_reward) {
			Destroy(_reward);	
		}
		
		// The "n0" format adds group separators and drops decimals.
		_textTitulo.text = "New Record: " + Game.Instance.getScore().ToString("n0");
		
		//SHOW PLAYER
		_player = (GameObject)GameObject.Instantiate (Game.Instance.getPrefabsList().getPlayer(Configuration.Instance.getCharacterType()), transform.position - Vector3.up * 2f + Vector3.forward, Quaternion.Euler(0f, 200f, 0f));														
		// Parenting keeps the model with the screen; its local scale of 3 is applied after the
		// parent is set.
		_player.transform.parent = this.transform;
		_player.transform.localScale = new Vector3(3f, 3f, 3f);
		_player.GetComponent<PlayerController>().setAnimateReward();	
	}
	
	void showReward() {
		
		_textTitulo.text = "Reward " + Game.Instance.SurpriseType.ToString();
		
		_reward = (GameObject)GameObject.Instantiate (Game.Instance.getPrefabsList().getPowerUp(ePowerUpType.surprisebox), transform.position + Vector3.down * 5f + Vector3.right * 0.5f, Quaternion.Euler(340f, 45f, 0f));														
		_reward.transform.parent = transform;
		_reward.transform.localScale = new Vector3(1.8f, 1.8f, 1.8f);
		
		// The surprise prefab is created at the box's SurprisePoint and parented to it, so it
		// follows the box's animation.
		PowerUpController powerUp = _reward.GetComponent<PowerUpController>();
				
		GameObject surprise = (GameObject)GameObject.Instantiate (Game.Instance.getPrefabsList().getSurprise(Game.Instance.SurpriseType), powerUp.SurprisePoint.position, powerUp.SurprisePoint.rotation);	
		surprise.transform.parent = powerUp.SurprisePoint;
		
		powerUp.AnimarCofre();
		// Turns the box's rotation off so it stays still on this screen.
		powerUp.Rotate = false;
	}
	
	
}
