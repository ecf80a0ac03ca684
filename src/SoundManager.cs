using UnityEngine;

/// <summary>
/// Holder for the game's sound effects; Game keeps a reference to it, and no member of it is
/// called yet.
/// </summary>
public class SoundManager : MonoBehaviour {
}
