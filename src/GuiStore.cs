/*
 * Runs the store screen by turning finished touches into purchase requests. A touch whose ray
 * hits, within 20 units on _layer, one of the serialized button objects leads to a call to
 * MyStore. Boards and keys are bought as named products at a price of 100 with a logging callback.
 * Coins are added straight away with Give, and upgrades go through BuyPowerUpUpgrade with the
 * matching power-up type. The back button returns to the main menu through changeGui.
 */
using UnityEngine;
using Market;

public class GuiStore : MonoBehaviour
{
	
	[SerializeField]
	private LayerMask _layer;
	[SerializeField]
	private GameObject btn_back;
	[SerializeField]
	private GameObject btn_buyBoards;
	[SerializeField]
	private GameObject btn_buyKeys;
	[SerializeField]
	private GameObject btn_buycoins;
	[SerializeField]
	private GameObject btn_buyupgradeMagnet;
	[SerializeField]
	private GameObject btn_buyupgradeJetPack;
	[SerializeField]
	private GameObject btn_buyupgradeMultiplier;
	[SerializeField]
	private GameObject btn_buyupgradeShoes;
	
	private Camera _camera;
	
	// Use this for initialization
	void Start () {
		foreach(Camera camera in Camera.allCameras) {
			if(camera.name == "Gui Camera") {
				_camera = camera;	
			}
		}
		
		transform.position = new Vector3(_camera.transform.position.x, _camera.transform.position.y, _camera.transform.position.z + 10f);
	}
	
	// Update is called once per frame
	void Update () {
		leerTouch ();
	}
	
	void leerTouch() {
		// On Android, Unity reports the system back button as Escape, so that button also quits.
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
			
			// These are separate ifs rather than else-ifs, but one hit object can match at most
			// one button.
			if (goUnderTouch == btn_back) {
				Back();
			}
			if (goUnderTouch == btn_buyBoards) {
				BuyBoards();
			}
			if (goUnderTouch == btn_buyKeys) {
				BuyKeys();
			}
			if (goUnderTouch == btn_buycoins) {
				BuyCoins();
			}
			if (goUnderTouch == btn_buyupgradeMagnet) {
				BuyPowerUpUpgrade(ePowerUpType.magnet);
			}
			
			if (goUnderTouch == btn_buyupgradeShoes) {
				BuyPowerUpUpgrade(ePowerUpType.shoes);
			}
			
			if (goUnderTouch == btn_buyupgradeJetPack) {
				BuyPowerUpUpgrade(ePowerUpType.jetpack);
			}
			
			if (goUnderTouch == btn_buyupgradeMultiplier) {
				BuyPowerUpUpgrade(ePowerUpType.scoremultiplier);
			}
		}
	}
	
	void Back() {
		Game.Instance.changeGui("GuiMainMenu");
	}
	
	void BuyKeys() {
		
		MyStore.Instance.BuyProduct("keys", 100f, new Market.TransactionHandler (BuyBoardsSuccess));	
	}
	
	void BuyBoards() {
		
		// The callback only logs the product name; it changes nothing in the game.
		MyStore.Instance.BuyProduct("boards", 100f, new Market.TransactionHandler (BuyBoardsSuccess));		
	}
	
	void BuyBoardsSuccess(Market.ITransaction transaction) {
	    Debug.Log("BuyBoardsSuccess(): " + transaction.Product.Name);
	}
	
	void BuyCoins() {
		
		// Gives 10000 of the coin product at once, with no transaction or callback.
		MyStore.Instance.Give(MyStore.Instance.FindCoin(), 10000f);		
	}
	
	void BuyPowerUpUpgrade(ePowerUpType powerUp) {
		MyStore.Instance.BuyPowerUpUpgrade(powerUp, new Market.TransactionHandler (BuyPowerUpSuccess));	
	}
	
	void BuyPowerUpSuccess(Market.ITransaction transaction) {
	    Debug.Log("BuyPowerUpSuccess(): " + transaction.Product.Name);
	}
}
