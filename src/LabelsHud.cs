/*
 * Rewrites every HUD text each frame from the game's getters, so no event is needed when a value
 * changes. The "n0" format adds group separators and shows no decimals; a fractional timer such as
 * 4.6 shows as "5s".
 */
using UnityEngine;

public class LabelsHud : MonoBehaviour {
	
	[SerializeField]
	private TextMesh _labelDistance;
	[SerializeField]
	private TextMesh _labelCoinsCount;
	[SerializeField]
	private TextMesh _labelMagnetTimer;
	[SerializeField]
	private TextMesh _labelBoardTimer;
	[SerializeField]
	private TextMesh _labelMultiplierTimer;
	[SerializeField]
	private TextMesh _labelJetPackTimer;
	[SerializeField]
	private TextMesh _labelShoesTimer;
	
	
	private Game _game;
	
	// Use this for initialization
	void Start () {
		// Cached in Start; Unity runs Start before the first Update, so _game is set when the
		// labels are first written.
		_game = Game.Instance;
	}
	
	// Update is called once per frame
	void Update () {
		_labelDistance.text = "Score: " + _game.getScore().ToString("n0") + "  X" + _game.getScoreMultiplier().ToString("n0");
		_labelCoinsCount.text = "Coins: " +  _game.getCoinsCount().ToString("n0");
		_labelMagnetTimer.text = "Magnet " + _game.getMagnetTimer().ToString("n0") + "s";
		_labelBoardTimer.text = "Board " + _game.getBoardTimer().ToString("n0") + "s";
		_labelMultiplierTimer.text = "Multiplier " + _game.getScoreMultiplierTimer().ToString("n0") + "s";
		_labelJetPackTimer.text = "JetPack " + _game.getJetPackTimer().ToString("n0") + "s";
		_labelShoesTimer.text = "Shoes " + _game.getShoesTimer().ToString("n0") + "s";
	}
}
