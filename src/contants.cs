/*
 * Game-wide enums for game state, scene, lanes, character state, street, board, character,
 * power-up, surprise, input and skin types, plus static input flags.
 */
using UnityEngine;

[System.Serializable]
public enum eGameState
{
	play,
	pause,
	showcontinuar,
	showreward,
	wait,		// waiting everything
	showgameover,
	mainmenu,
	lose
}
public enum eScene
{
    mainmenu,
    gameover,
    ingame,
    tutorial 
}

public enum eCarril
{
    left,
    center,
	right
}

public enum eCharacterState
{
	Lose, 
	Running, 
	Turning, 
	Returning,
	Crouching,
	Jumping,
    ShoesJumping,
    PogoJumping,
    JetPackJumping,
	Wait,
	Reward,
	Falling,
	PreGround,
	PreJumping,
	Atrapa,
    changeAnimation

}

[System.Serializable]
public enum eStreetType
{
		city,
		bridge,
		tunnel,
		forest,
		beach,
		forestFractured,
		cityFirst,
		subwaySewer,
		subwayStreet,

}

public enum eBoardType
{
	board0,
	board1,
	board2,
	board3,
	/// <summary>
	/// Each max entry equals the count of entries before it, here 4.
	/// </summary>
	max
}

public enum eCharacterType
{
	character0,
	character1,
	character2,
	character3,
	character4,
	max	
}

public enum ePowerUpType 
{
	/// <summary>
	/// The explicit 0 start means the rest follow in order, so coin is 7.
	/// </summary>
	shoes = 0,
	jetpack, 
	magnet,
	scoremultiplier,
	board,
	pogo,
	surprisebox,
	coin,
}

public enum eSurpriseType
{
	skin = 0,
	keys,
	gold,
	coin,
	max
}

public enum eInputMode
{
	gestures,
	buttons
}

public enum eSkinType {
    skin0 ,
    skin1 ,
    skin2 ,
    max
}

/// <summary>
/// Static flags shared by any code in the game; nothing here resets them.
/// </summary>
public static class cControls  {

    public static bool up;
    public static bool down;
    public static bool left;
    public static bool right;
    public static bool doubleTap;
}
