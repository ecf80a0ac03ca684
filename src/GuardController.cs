/*
 * Drives a pursuer that chases the player along the track. Each Update refreshes the near timer
 * and ground contact, then sets speeds, copies player jumps, applies gravity, moves the guard and
 * animates it, in that order, through shared speed fields and the per-frame _deltaTime. Forward
 * speed comes from the z gap to the player, lateral speed from the x gap. The guard jumps at the z
 * where the player took off. After setLose it homes onto the player on all three axes. Until Init
 * sets GameStarted, forward and lateral speed stay zero.
 */
using UnityEngine;

public class GuardController : MonoBehaviour
{
    [System.Serializable]
	public class GuardAnimations{
		[SerializeField]
		public AnimationClip waitAnimation;
		[SerializeField]
		public AnimationClip loseAnimation;
        [SerializeField]
		public AnimationClip runAnimation;
		[SerializeField]
		public AnimationClip jumpAnimation;
		[SerializeField]
		public AnimationClip crouchAnimation;
		[SerializeField]
		public AnimationClip turnAnimation;
		[SerializeField]
		public AnimationClip atrapaAnimation;
    }

	[SerializeField]
	private Animator _animation;

	[SerializeField]
	private float Height;
	[SerializeField]
	private float LateralSpeed;

	[SerializeField]
	private eCharacterState _guardState;

	[SerializeField]
	private GuardAnimations _guardAnimations;
	[SerializeField]
	private LayerMask _layerObstacles;

	[SerializeField]
	private Transform _body;

	[SerializeField]
	private Renderer[] _bodyRenderers;

    private float distCam;

    private bool _lose = false;

	private bool _isGrounded = false;

	private Vector3 movement;
	
	private float _runSpeed;
	
	/// <summary>
	/// Seconds left in the "near" phase. While it is above zero the guard runs at 0.999 of the
	/// player's speed, so the gap hardly changes. Update counts it down and clamps it at zero.
	/// </summary>
	private float _playerNearTimmer = 0;
    private bool _isNear = false;
	/// <summary>
	/// Set from outside through PlayerCollided. While true in the middle distance band, the guard
	/// runs at 1.25x the player's speed. It is cleared once the guard gets within the minimum
	/// distance.
	/// </summary>
	private bool _playerCollided = false;

	private float _groundPosY;
	
	private float _verticalSpeed;
	private float _lateralSpeed;
	[SerializeField]
	private float _forwardSpeed;

	private float _deltaTime;
	
	private Vector3 _contactPoint;

	/// <summary>
	/// _jump means a player jump is recorded and waits for the guard to reach the take-off z.
	/// _jumping is true only on the frame the jump is launched, so gravity applies and ground
	/// snapping is skipped.
	/// </summary>
	private bool _jump = false;
	private bool _jumping = false;
    private float _jumpPosition;
    private float _jumpVelocity;
	
	private Game _game;
    private Transform _playerTransform;
    private PlayerController _playerController;
    private Transform _camara;
    private bool _renderersActive;

    public bool PlayerCollided
    {
        get
        {
            return _playerCollided;
        }
        set
        {
            _playerCollided = value;
        }
    }

	public bool GameStarted{ get; set; }

	/// <summary>
	/// Relies on Awake having set _game already, which Unity does before any Start.
	/// </summary>
	void Start(){
        _playerTransform = _game.getPlayer().transform;
        _playerController = _playerTransform.gameObject.GetComponent<PlayerController>();
        _camara = GameObject.FindWithTag("MainCamera").transform;
    }
	
	void Awake(){
		_game = Game.Instance;
        _runSpeed = _game.getBaseRunSpeed();
    }

	/// <summary>
	/// Resets the state for a run. Setting _guardState to changeAnimation means the next animate
	/// call sees a change and crossfades to whatever state the player is in.
	/// </summary>
	public void Init(){
		GameStarted = true;
		_playerNearTimmer = 0;
		_lateralSpeed = 0;
		_verticalSpeed = 0;
		_guardState = eCharacterState.changeAnimation;
        _lose = false;
        _isNear = false;
    }

	/// <summary>
	/// Lateral speed is proportional to the x gap. For example, LateralSpeed 5 and a gap of 2 give
	/// 10 units/s toward the player. Forward speed is chosen from bands of the z gap.
	/// </summary>
	private void UpdateSmoothedMovementDirection()
	{
		float distanceFromPlayerX = _playerTransform.position.x - transform.position.x;
        _lateralSpeed = LateralSpeed * distanceFromPlayerX;
		
		float distanceFromPlayerZ = _playerTransform.position.z - transform.position.z;
		
		float runSpeed = _runSpeed * Game.Instance.getRunSpeedFactor();
		
		//		Si el juego arranco
		if(GameStarted && !_lose){
			_body.LookAt(_playerTransform);
            // The near timer is checked first. While it runs, the distance bands below are
            // skipped.
            if (_playerNearTimmer > 0)
            {
                runSpeed = _playerController.getForwardVelocity() * 0.999f;
            }
            else if (distanceFromPlayerZ < _game.getGuardMinDistance())
            {
                _playerCollided = false;
                if (!_isNear)
                {
                    _isNear = true;
                    _playerNearTimmer = Game.Instance.GuardNearMaxTimer;
                }
                runSpeed = _playerController.getForwardVelocity() * 0.9f;
            }
            else if (distanceFromPlayerZ < _game.getGuardMaxDistance())
            {
                _isNear = false;
				if(!_playerCollided){
                	runSpeed *= 0.9f;
				} else {
					runSpeed = _playerController.getForwardVelocity() * 1.25f;
				}
            }
		} else
		if(_lose){
            _body.transform.rotation = Quaternion.identity;
            _lateralSpeed = distanceFromPlayerX * 10;
            runSpeed = distanceFromPlayerZ * 10;
        }
        else
		{
			_forwardSpeed = 0;
			_lateralSpeed = 0;
			runSpeed = 0;
		}
		_forwardSpeed = runSpeed;
	}

	/// <summary>
	/// Records the player's upward velocity and z when the player starts rising, except during a
	/// jetpack jump. Once the guard passes that z, it launches with the same velocity. _jump blocks
	/// recording a new jump until this one launches.
	/// </summary>
	private void Jump()
	{
        float playerVerticalVelocity = _playerController.getVerticalVelocity();
        if (playerVerticalVelocity > 0 && !_jump && _playerController.CharacterState != eCharacterState.JetPackJumping)
        {
            _jump = true;
            _jumpPosition = _playerTransform.position.z;
            _jumpVelocity = playerVerticalVelocity;
        }
        if (_jumpPosition < transform.position.z && _jump)
        {
			_verticalSpeed = _jumpVelocity;
			_jump = false;
			_jumping = true;
		}
	}
	
	/// <summary>
	/// While losing, vertical speed homes on the player's y. In the air, or on the launch frame,
	/// gravity accumulates. On the ground vertical speed is zero, and moveGuard snaps the guard to
	/// the contact point.
	/// </summary>
	private void ApplyGravity()
	{
		// Apply gravity
        if (_lose)
        {
            float diff = _playerTransform.position.y - transform.position.y;
            _verticalSpeed = diff * 10;
        }
        else if (!_isGrounded || _jumping)
        {
            _verticalSpeed -= Common.cGravity * _deltaTime;
        }
        else
        {
            _verticalSpeed = 0.0f;
        }
	}

    /// <summary>
    /// Renderers show only while the guard is more than 2 units ahead of the camera in z.
    /// _renderersActive makes the toggle happen only on a change, not every frame.
    /// </summary>
    private void checkRenderers()
    {
        if (transform.position.z - _camara.position.z > 2)
        {
            if (!_renderersActive)
            {
                _renderersActive = true;
                changeRenderers();
            }
        }
        else
        {
            if (_renderersActive)
            {
                _renderersActive = false;
                changeRenderers();
            }
        }
    }

    private void changeRenderers()
    {
        foreach (Renderer rend in _bodyRenderers)
        {
            rend.enabled = _renderersActive;
        }
    }

    /// <summary>
    /// Translate works in the guard's local space by default. Only _body is turned toward the
    /// player, not this transform.
    /// </summary>
    private void moveGuard()
        {
            
            movement = Vector3.forward * _forwardSpeed + Vector3.up * _verticalSpeed + Vector3.right * _lateralSpeed;
            movement *= _deltaTime;
            transform.Translate(movement);
            Vector3 transfPosition = transform.position;
            // Keeps the guard on the floor height found by the raycast instead of letting y drift.
            if (_isGrounded && !_jumping && !_lose)
            {
                transfPosition.y = _contactPoint.y;
                transform.position = transfPosition;
            }

            
            // Leash: the guard is never further than the maximum distance behind the player. For
            // example, with the player at z 100 and a maximum of 15, the guard is placed at z 85
            // or more.
            if (_playerTransform.position.z - transform.position.z > _game.getGuardMaxDistance())
            {
                transform.position = new Vector3(
                    transform.position.x,
                    transform.position.y,
                    _playerTransform.position.z - _game.getGuardMaxDistance());
            }
        }

	/// <summary>
	/// Waits until the player exists. Grounding is checked before speeds and gravity. Jump runs
	/// before ApplyGravity so a launch switches gravity to the airborne branch in the same frame.
	/// </summary>
	private void Update()
	{
        if (!_playerTransform)
        {
            _playerTransform = _game.getPlayer().transform;
            return;
        }
        _deltaTime = Time.deltaTime;
        checkRenderers();
        if (_playerNearTimmer > 0)
        {
            _playerNearTimmer -= _deltaTime;
        }
        else
        {
            _playerNearTimmer = 0;
        }
		// Cleared every frame, so _jumping is true only on the frame Jump launches.
		_jumping = false;
        _isGrounded = checkIsGrounded();
		
		// A trigger collider no longer blocks physical contact, so the homing guard can overlap
		// the player.
		if(_lose){
            collider.isTrigger = true;
		}
		UpdateSmoothedMovementDirection();
        Jump();
        ApplyGravity();
        moveGuard();
		animate();
    }

	/// <summary>
	/// Mirrors the player's CharacterState and crossfades only when it changes. The head looks at a
	/// point 1.25 units above the player's pivot.
	/// </summary>
	private void animate(){
		
		//Animation
		eCharacterState state = _playerController.CharacterState;
        
		//Rotacion
        _animation.SetLookAtPosition(_playerTransform.position + Vector3.up * 1.25f);
		_animation.SetLookAtWeight(1);
            if (state != _guardState)
            {
                _guardState = state;
                float blendTime = 0.1f;
                switch (_guardState)
                {
                    case eCharacterState.Jumping:
                        _animation.CrossFade(_guardAnimations.jumpAnimation.name, blendTime);
                        break;
                    case eCharacterState.Crouching:
                        _animation.CrossFade(_guardAnimations.crouchAnimation.name, blendTime);
                        break;
                    // Skips the crossfade if the run state is already playing, so the loop does
                    // not restart. States with no case still update _guardState but leave the
                    // animation as it is.
                    case eCharacterState.Running:
                        if (!_animation.GetCurrentAnimatorStateInfo(0).IsName(_guardAnimations.runAnimation.name))
                        {
                            _animation.CrossFade(_guardAnimations.runAnimation.name, blendTime);
                        }
                        break;
                    case eCharacterState.Wait:
                        _animation.CrossFade(_guardAnimations.waitAnimation.name, blendTime);
                        break;
                    case eCharacterState.Lose:
                        _animation.CrossFade(_guardAnimations.loseAnimation.name, blendTime);
                        break;
                    case eCharacterState.Atrapa:
                        _animation.CrossFade(_guardAnimations.atrapaAnimation.name, blendTime);
                        break;
                }
            }
    }

	/// <summary>
	/// The ray starts 1 unit up and 0.25 ahead and is 1.05 long, so it hits surfaces from 1 unit
	/// above the feet to 0.05 below. The first hit in the array that is not the guard itself sets
	/// _contactPoint.
	/// </summary>
	private bool checkIsGrounded()
	{
		Vector3 rayPos = transform.position + Vector3.up + Vector3.forward * 0.25f;
		Debug.DrawRay(rayPos, Vector3.down * 1.05f, Color.green);
		bool isTouchedFloor = false;
		RaycastHit[] hits = Physics.RaycastAll(rayPos,Vector3.down, 1.05f, _layerObstacles);
		foreach(RaycastHit ray in hits){
			if(!isTouchedFloor && ray.collider.gameObject != gameObject){
				isTouchedFloor = true;
				_contactPoint = ray.point;
			}
		}
		return isTouchedFloor;
	}

	/// <summary>
	/// From the next Update on, movement switches to homing and the collider becomes a trigger.
	/// </summary>
	public void setLose(){
		_lose = true;
	}
}
