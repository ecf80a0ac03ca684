/*
 * Moves and turns a camera so it trails the player from behind and above once GameStarted is set,
 * with damping. Awake fixes a starting pose, and Start or LateUpdate finds the player. LateUpdate
 * runs after every Update, eases the height and trailing distance, snaps x to the player and
 * slerps the view toward a point just above the player. Game sets GameStarted when a run begins
 * and calls initPlay on a continue.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour 
{
	[SerializeField] private bool _debug;
	[SerializeField] private float distance = 10.0f;
	[SerializeField] private float distanceJetPack = 12.0f;
	[SerializeField] private float height = 5.0f;
	[SerializeField] private float heightDamping = 2.0f;
	[SerializeField] private float angle = 25.0f;
	[SerializeField] private LayerMask _layerUpGround;
	[SerializeField] private PlayerController _player;
	
	private float _currentDistance;
	private float _currentHeight;
	
	private Vector3 position;
	private Vector3 rotation;
	private bool following;

	public bool GameStarted
	{
		get;
		set;
	}
	
	/// <summary>
	/// Sets the height to the plain height value rather than one relative to the player; the next
	/// LateUpdate eases it from there.
	/// </summary>
	public void initPlay()
    {
		Vector3 currentPos = transform.position;
		currentPos.y = height;
		transform.position = currentPos;
	}
	
	void Awake()
	{
		following = false;
		
		position = transform.position;
		rotation = transform.rotation.eulerAngles;
		
		rotation.y = -45f;
		rotation.z = 0.0f;
		
		position.x = 5.0f;
		position.y = height;
		
		_currentDistance = distance;
		_currentHeight = height;
		
		transform.position = position;
		transform.eulerAngles = rotation;
	}

	// Use this for initialization
	void Start () 
	{
		if(!_player)
		{
			_player = GameObject.FindWithTag("Player").GetComponent<PlayerController>();
		}
	}

	void LateUpdate()
	{
		
		if(!_player)
		{
			// A frame with no player only fetches it from Game and returns, so tracking begins on
			// the next frame.
			_player = Game.Instance.getPlayer().GetComponent<PlayerController>();
			return;
		}
		
		if(!_debug)
		{
			if(GameStarted)
			{
				float t = Time.deltaTime;
				
				if(_player.CharacterState == eCharacterState.JetPackJumping)
				{
					// The lerp fraction is heightDamping times the frame time, so with damping 2
					// at 60 fps about 3.3% of the gap closes each frame.
					_currentDistance = Mathf.Lerp(_currentDistance, distanceJetPack, heightDamping*t);
					_currentHeight = height*1.5f;
					position.y = Mathf.Lerp(position.y, _player.transform.position.y + _currentHeight, heightDamping*t);
					
				}
				else
				{
					_currentDistance = Mathf.Lerp(_currentDistance, distance, heightDamping*t);
					_currentHeight = height;
					
					if(_player.getIsGrounded())
					{
						following = false;
					}
					else
					{
						// While airborne, following starts only when the gap to the player leaves
						// a band; with height 5 that means under 2.25 or over 5. Once set,
						// following stays on until the player lands.
						if((position.y - _player.transform.position.y) < (height * 0.45f) || (position.y - _player.transform.position.y) > height)
						{
							following = true;
						}
					}
						
					if(following || _player.getIsGrounded())
					{
						position.y = Mathf.Lerp(position.y, _player.transform.position.y + _currentHeight, heightDamping*t);
					}
						
				}
				
				position.x = _player.transform.position.x;
				
				position.z = _player.transform.position.z - _currentDistance;
				
				Vector3 target = _player.transform.position + Vector3.up * 2.0f;
				// The look direction uses the camera position from before this frame's move,
				// because the position is assigned last.
				Quaternion LookAtRot = Quaternion.LookRotation(target - this.transform.position);
                this.transform.rotation = Quaternion.Slerp(this.transform.rotation, LookAtRot, heightDamping*0.7f*t);
                
                transform.position = position;
                
			}	
		}	
	}
}
