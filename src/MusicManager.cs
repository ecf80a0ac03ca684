/*
 * Plays the menu music on Start. Each setInGameMusic call plays the next in-game track in turn,
 * wrapping back to the first.
 */
using UnityEngine;

public class MusicManager : MonoBehaviour {
	
	[SerializeField]
	private AudioClip MenuMusic;
	[SerializeField]
	private AudioClip[] IngameMusic;
	
	int indiceIngameMusic;
	
	// Use this for initialization
	void Start () {
		indiceIngameMusic = 0;
		setMenuMusic();
		// Muting sets the volume to zero and leaves the clip playing, so setEnabled(true) brings
		// the sound straight back.
		if (!Configuration.Instance.getSound()) {
			audio.volume = 0f;	
		}
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	public void setInGameMusic() {
		audio.clip = IngameMusic[indiceIngameMusic];
		audio.Play();
		indiceIngameMusic++;
		// With three tracks the order is 0, 1, 2, 0.
		if (indiceIngameMusic == IngameMusic.Length) {
			indiceIngameMusic = 0;	
		}
	}
	
	public void setMenuMusic() {
		audio.clip = MenuMusic;
		audio.Play();
	}
	
	public void setEnabled(bool pValue) {
		if (pValue) {
			audio.volume = 1f;	
		} else {
			audio.volume = 0f;	
		}
	}
}
