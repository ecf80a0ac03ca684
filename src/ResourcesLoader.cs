/*
 * Runs a loading sequence one step per frame, using state as a counter that goes up on every
 * Update. Each frame the progress bar width is set to state × 0.1 and the label to state × 10
 * percent. States 1–8 load resources, and state 10 loads SceneIngame.
 */
using UnityEngine;

public class ResourcesLoader : MonoBehaviour {
	[SerializeField]
	private TextMesh text;
	[SerializeField]
	private Material _progressBar;

	private float progress	= 0;
	private int state 		= 0;

	private void Initialize(){

	}
	
	private void Start (){
		state = 0;
		_progressBar.SetFloat("_Width",(state)* 0.1f);
		text.text = ((state)*10).ToString()+" %";

	}
	
	private void Update (){
		_progressBar.SetFloat("_Width",(state)* 0.1f);

		if( text != null ){
			text.text = ((state)*10).ToString()+" %";
		}
	
		// States 0 and 9 do nothing, so loading spans about eleven frames, and later values match
		// no case.
		switch( state ){
		case 1: loadPrefab("Guis",false); break;
		case 2: loadPrefab("Streets",false); break;
		case 3: loadPrefab("Objects",false); break;
		case 4: loadPrefab("Characters",false); break;
		case 5: loadPrefab("PrefabsList",true); break;
		case 6: loadMusic("Music/menu"); break;
		case 7: loadMusic("Music/ingame1"); break;
		case 8: loadMusic("Music/ingame2"); break;
		case 9: break;
		case 10: Application.LoadLevel("SceneIngame"); break;
		}
		state++;
	}

	private void loadMusic(string pName){
		// The loaded asset is not kept here.
		Resources.Load(pName);
	}

	/// <summary>
	/// Only PrefabsList persists: it is renamed and parented under the object named Main, which
	/// must exist. Other prefabs are instantiated and then destroyed.
	/// </summary>
	private void loadPrefab(string pName, bool pPersist){
		GameObject prefab = (GameObject) Instantiate( Resources.Load(pName) );
		if( pPersist ){
			prefab.name = pName;
			prefab.transform.parent = GameObject.Find("Main").transform; 
			return;
		}
		Destroy(prefab);
	}
}
