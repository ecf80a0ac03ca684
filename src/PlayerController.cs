/*
 * Drives the lane runner each frame: reads cControls input, raycasts for ground, obstacles and
 * collectables, changes lanes, jumps, crouches, applies gravity and moves the CharacterController.
 * Update runs a fixed order: timers, ground probes, power-up visuals, collision probes, lane and
 * speed, jump, crouch, state resolution, then gravity and movement; later state assignments
 * override earlier ones. Power-up timers and flags are public so other objects can start pogo,
 * jetpack, shoes, board or magnet, and PlayerAnimator reads the resulting CharacterState. After
 * setLose the same loop pulls the runner back behind the hit and picks the Lose or Atrapa state.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour
{
    [SerializeField]
    private eCharacterType _CharacterType;
    [SerializeField]
    private LayerMask _layerObstacles;
    [SerializeField]
    private LayerMask _layerCollectables;

    /// <summary>
    /// Indexed by the eSkinType value cast to int in setSkin.
    /// </summary>
    [SerializeField]
    private Texture[] _skinTextures;
    [SerializeField]
    private Material _bodyMaterial;
    [SerializeField]
    private GameObject[] _accesories;
    [SerializeField]
    private float Height;
    //Powes Up!
    [SerializeField]
    private GameObject _shoesObject;
    [SerializeField]
    private GameObject _magnetObject;
    [SerializeField]
    private GameObject _boardObject;
    [SerializeField]
    private GameObject _jetpackObject;

    /// <summary>
    /// Sampled over normalized ascend time in ApplyGravity; its value scales the climb from the
    /// start height toward JetpackJumpHeight.
    /// </summary>
    [SerializeField]
    private AnimationCurve _jetpackMotion;
    private CharacterController _controller;

    [SerializeField]
    private eCharacterState _characterState;

    [SerializeField]
    private Transform _body;
    [SerializeField]
    private Vector3 _rotationAngle;

    /// <summary>
    /// Lane the runner is in or heading to; calcLane and returnPositionX keep it consistent with
    /// _targetPositionX steps.
    /// </summary>
    private eCarril _carril;
    private float _targetPositionX;
    /// <summary>
    /// Z position the runner is pulled back to after losing; Update sets it 2 units behind any
    /// front or side hit.
    /// </summary>
    private float _targetPositionZ;
    private Vector3 _movement;
    [SerializeField]
    private float _verticalSpeed;
    private float _forwardSpeed;
    private float _lateralSpeed;

    private bool _jumping;
    /// <summary>
    /// Set true once a jump is over (blocked upward, back to running, crouch landing, or jetpack
    /// ascent finished); while it stays false ApplyGravity keeps applying jump physics.
    /// </summary>
    [SerializeField]
    private bool _jumpingReachedApex;
    /// <summary>
    /// Hover time left after a jump finishes; while positive and the apex flag is set, ApplyGravity
    /// holds vertical speed at 0.
    /// </summary>
    [SerializeField]
    private float _inAirTimer;
    /// <summary>
    /// Seconds spent in the current jetpack ascent, compared against
    /// Game.Instance.MaxJetPackAcsendTime.
    /// </summary>
    private float _jetpackAscendTimmer;
    private float _crouchTimer;
    /// <summary>
    /// Y position when the jetpack jump began; the ascent curve is measured from here.
    /// </summary>
    private float _jetpackInitialPosition;

    private Vector3 _targetRotation;


    /// <summary>
    /// Consecutive frames the runner is grounded while still flagged as jumping; above 2 Update
    /// forces Running.
    /// </summary>
    int _jumpingInGroudCount;
    bool _atrapado = false;
    /// <summary>
    /// Set when a lateral input arrives just before landing; it keeps ApplyGravity from zeroing
    /// vertical speed on that frame.
    /// </summary>
    bool _jumpTurn;

    bool _turning;
    bool _returning;

    bool _isGrounded;
    bool _isPreGrounded;
    bool _frontUpCollided;
    bool _upCollided;
    Vector3 _moveLateralDirection = Vector3.zero;

    bool _lose;
    /// <summary>
    /// Input buffers: a crouch or jump pressed in the air is stored here and performed on the first
    /// grounded frame.
    /// </summary>
    bool _crouchWhenGrounded;
    bool _jumpWhenGrounded;

    public eCharacterState CharacterState { get { return _characterState; } }

    public bool IsCrouch { get { return _crouchTimer > 0; } }

    public bool Atrapado
    {
        get
        {
            return _atrapado;
        }
        set
        {
            _atrapado = value;
        }
    }

    public bool CrouchWhenGrounded { get { return _crouchWhenGrounded; } }

    public float BoardTimer { get; set; }

    public bool FrontCollided { get; set; }

    public bool SideCollided { get; set; }

    public float ShoesTimer { get; set; }
    public bool PogoJump { get; set; }
    public bool JetpackJump { get; set; }
    public bool Magnet { get; set; }



    public float JumpHeight { get; set; }
    public float PogoJumpHeight { get; set; }
    public float MaxPogoJumpTimer { get; set; }
    public float ShoesJumpHeight { get; set; }
    public float MaxShoesTimer { get; set; }
    public float JetpackJumpHeight { get; set; }
    public float MaxJetpackJumpTimer { get; set; }

    public float MaxCrouchTimer { get; set; }
    public float MaxBoardTimer { get; set; }
    public float BaseRunSpeed { get; set; }
    public float InAirDownSpeed { get; set; }
    public float Gravity { get; set; }

    public bool GameStarted { get; set; }

    float _deltaTime;

    /// <summary>
    /// Start runs after Awake's Init, so skins and power-up objects are set up once references
    /// exist; equipPowerUpObject overrides these visibilities from the first Update on.
    /// </summary>
    void Start()
    {
        PrefabsList list = GameObject.Find("PrefabsList").GetComponent<PrefabsList>();
        setSkin(Configuration.Instance.getSkinType(_CharacterType));
        // Looks up the configured board prefab through the scene object named PrefabsList and
        // copies its texture onto this runner's board.
        setBoardSkin(list.getBoard(Configuration.Instance.getBoardType()).GetComponent<BoardController>().Texture);
        foreach (GameObject obj in _accesories)
        {
            obj.SetActive(false);
        }

        _jetpackObject.SetActive(false);
        _boardObject.SetActive(false);
        _magnetObject.SetActive(false);
        _shoesObject.SetActive(true);
    }

    void Awake()
    {
        Init();
    }

    /// <summary>
    /// Resets every runtime flag and timer to a centered, idle, grounded-unknown Wait state;
    /// GameStarted is set true here.
    /// </summary>
    public void Init()
    {
        GameStarted = true;
        _lose = false;
        _controller = GetComponent<CharacterController>();
        _targetPositionX = 0;
        _carril = eCarril.center;
        _turning = false;
        _returning = false;
        FrontCollided = false;
        _frontUpCollided = false;
        SideCollided = false;
        _upCollided = false;
        PogoJump = false;
        JetpackJump = false;
        _isGrounded = false;
        _isPreGrounded = false;
        _crouchWhenGrounded = false;
        _jumpWhenGrounded = false;
        // Starting with the apex flag set means no jump is in progress, so ApplyGravity does not
        // treat the first frames as an ascent.
        _jumpingReachedApex = true;
        _jumping = false;

        _crouchTimer = 0;
        _inAirTimer = 0;
        ShoesTimer = 0;
        BoardTimer = 0;
        _jetpackAscendTimmer = 0;
        Magnet = false;
        _targetPositionZ = 0;
        _targetRotation = Vector3.zero;
        _atrapado = false;
        _characterState = eCharacterState.Wait;
    }

    /// <summary>
    /// Pulls the lane target in: after a side hit it sits 0.25 from the current x in the same
    /// direction, and after a front hit it equals the current x, stopping lateral motion.
    /// </summary>
    void limitReturn()
    {
        if (SideCollided)
        {
            if (_targetPositionX > transform.position.x)
            {
                _targetPositionX = transform.position.x + 0.25f;
            }
            else
            {
                _targetPositionX = transform.position.x - 0.25f;
            }
        }

        if (FrontCollided)
        {
            _targetPositionX = transform.position.x;
        }
    }

	/// <summary>
	/// Sends the runner back one lane toward the side it came from after a side hit. It steps by
	/// Common.cLaneWidth, as calcLane does, so _targetPositionX stays on lane centers, e.g. 0,
	/// ±3.1666667.
	/// </summary>
	void returnPositionX() {
		float distancePerLane = Common.cLaneWidth;
		// Being right of the target means the runner was moving left, so the lane reverts
		// rightward: moving from center to left, _carril is already left, becomes center, and the
		// target goes back to 0.
		if (transform.position.x > _targetPositionX) {
			if (_carril == eCarril.left) {
				_carril = eCarril.center;
			} else {
				_carril = eCarril.right;
			}
			_targetPositionX += distancePerLane;
			if (_isGrounded && !_lose) {
				_characterState = eCharacterState.Returning;
			}
		}
		else
		{
			if (_carril == eCarril.right) {
				_carril = eCarril.center;
			} else {
				_carril = eCarril.left;
			}
			_targetPositionX -= distancePerLane;
			if (_isGrounded && !_lose) {
				_characterState = eCharacterState.Returning;
			}
		}
	}

    /// <summary>
    /// The &amp;&amp; chain means useProduct is called only on a double tap with no board active,
    /// so a product is consumed only when a board actually starts.
    /// </summary>
    void UpdateDoubleTap()
    {
        if (cControls.doubleTap && BoardTimer == 0 && MyStore.Instance.useProduct("boards"))
        {
            BoardTimer += MaxBoardTimer;
        }
    }

    /// <summary>
    /// Left is checked first, so pressing both directions in one frame moves left; input toward the
    /// outer edge from that edge lane is ignored.
    /// </summary>
    void calcLane()
    {
        float distancePerLane = Common.cLaneWidth;
        if (cControls.left && _carril != eCarril.left)
        {
            if (_carril == eCarril.center)
            {
                _carril = eCarril.left;
            }
            else
            {
                _carril = eCarril.center;
            }
            _targetPositionX -= distancePerLane;
            // A new lane choice cancels any return in progress, letting Update's turning and
            // running rules apply again.
            _returning = false;
        }
        else if (cControls.right && _carril != eCarril.right)
        {
            if (_carril == eCarril.center)
            {
                _carril = eCarril.right;
            }
            else
            {
                _carril = eCarril.center;
            }
            _targetPositionX += distancePerLane;
            _returning = false;
        }
    }

    void UpdateSmoothedMovementDirection()
    {
        _moveLateralDirection = Vector3.zero;

        if (!_lose)
        {
            calcLane();
        }

        // Lateral speed is scaled by the remaining distance in lane widths, capped at 1, so the
        // runner slows as it nears the lane center: half a lane left gives 0.5.
        float distanceToGo = Mathf.Abs(_targetPositionX - transform.position.x);

        float newDist = Mathf.Min(1f, distanceToGo / Common.cLaneWidth);

        if (CharacterState == eCharacterState.JetPackJumping)
        {
            newDist *= 0.5f;
        }

        if (_targetPositionX > transform.position.x)
        {
            _moveLateralDirection = Vector3.right * newDist;
            // The tilt starts only when more than 0.2 remains, and _turning prevents resetting it
            // every frame of the move.
            if (!_turning && distanceToGo > 0.2f)
            {
                _turning = true;
                _targetRotation.y = _rotationAngle.y;
                _targetRotation.z = _rotationAngle.z;
                // During a jetpack hover the yaw tilt is halved; the roll keeps its full value.
                if (getJetPackTimer() > 0)
                {
                    _targetRotation.y *= 0.5f;
                }
            }
        }
        if (_targetPositionX < transform.position.x)
        {
            _moveLateralDirection = Vector3.left * newDist;
            if (!_turning && distanceToGo > 0.2f)
            {
                _turning = true;
                _targetRotation.y = -_rotationAngle.y;
                _targetRotation.z = -_rotationAngle.z;
                if (getJetPackTimer() > 0)
                {
                    _targetRotation.y *= 0.5f;
                }
            }
        }
        // With less than one unit left, _turning and the tilt are cleared, so the Turning state
        // only lasts while more than one unit remains, and a shift shorter than 1 clears it in the
        // same call.
        if (distanceToGo < 1 && _turning)
        {
            _turning = false;
            _returning = false;
            _targetRotation.y = 0;
            _targetRotation.z = 0;
        }
        // Jetpack flight boosts speed only while not falling faster than 1 unit per second.
        float runSpeed = BaseRunSpeed * Game.Instance.getRunSpeedFactor();

        if (CharacterState == eCharacterState.JetPackJumping &&
            _verticalSpeed > -1f)
        {
            runSpeed *= Game.Instance.JetPackSpeedFactor;
        }

        if (!GameStarted)
        {
            _forwardSpeed = 0;
            _lateralSpeed = 0;
        }
        else
        {
            if (_lose)
            {
                // After losing, forward speed pulls the runner back toward _targetPositionZ (set 2
                // units behind a front or side hit). At 0.5 units past it the speed is -5.
                _forwardSpeed = -10 * (transform.position.z - _targetPositionZ);
                // Lateral speed jumps straight to run speed after losing, since no lerp is applied
                // here.
                _lateralSpeed = runSpeed;
            }
            else
            {
                // Lerp with factor 2·dt closes about 2·dt of the gap each frame: at 60 fps, about
                // 3.3% of the remaining difference toward runSpeed.
                _forwardSpeed = Mathf.Lerp(_forwardSpeed, runSpeed, 2f * _deltaTime);
                _lateralSpeed = Mathf.Lerp(_lateralSpeed, runSpeed, 2f * _deltaTime);
            }
        }
    }

    void Jump()
    {
        _jumpTurn = false;

        if (_isPreGrounded)
        {
            // Lateral input in the pre-ground window sets _jumpTurn, which stops ApplyGravity from
            // zeroing vertical speed on landing this frame.
            if (cControls.left || cControls.right)
            {
                _jumpTurn = true;
            }
        }

        // Pogo and jetpack flags are set from outside and take priority; they fire even in the
        // air, and JumpActions clears them so each flag causes one jump.
        if (PogoJump)
        {
            JumpActions(PogoJumpHeight, MaxPogoJumpTimer, eCharacterState.PogoJumping);
        }
        else if (JetpackJump)
        {
            JumpActions(JetpackJumpHeight, MaxJetpackJumpTimer, eCharacterState.JetPackJumping);
        }
        else
        if (cControls.up || _jumpWhenGrounded)
        {
            if (_isGrounded)
            {
                _jumpWhenGrounded = false;
                if (ShoesTimer > 0)
                {
                    JumpActions(ShoesJumpHeight, 0, eCharacterState.ShoesJumping);
                }
                else
                {
                    JumpActions(JumpHeight, 0, eCharacterState.Jumping);
                }
            }
            else
            {
                // A jump pressed in the air is buffered and performed by the first grounded call,
                // which clears the buffer.
                _jumpWhenGrounded = true;
            }
        }
    }

    /// <summary>
    /// Starts a jump with the given height, post-apex hover time and state, and marks the jump
    /// unfinished so ApplyGravity drives it.
    /// </summary>
    void JumpActions(float pJumpHeight, float pMaxTimer, eCharacterState pState)
    {
        PogoJump = false;
        JetpackJump = false;
        if (pState != eCharacterState.JetPackJumping)
        {
            // Initial speed v = √(2·h·g) reaches height h under gravity g; for h = 2 and g = 20
            // this is √80 ≈ 8.94.
            _verticalSpeed = Mathf.Sqrt(2 * pJumpHeight * Gravity);
        }
        else
        {
            // The jetpack starts at zero speed because ApplyGravity steers it along _jetpackMotion
            // from the recorded start height.
            _verticalSpeed = 0f;
            _jetpackInitialPosition = transform.position.y;
        }
        _jumping = true;
        _jumpingReachedApex = false;
        // Normal and shoes jumps pass 0, so they get no hover; pogo and jetpack hover for their
        // max timers once the jump is finished.
        _inAirTimer = pMaxTimer;
        _characterState = pState;
    }

    void Crouch()
    {
        // A buffered crouch bypasses the input test, so the crouch still happens on landing even
        // while Crouching or jetpacking.
        if ((cControls.down && CharacterState != eCharacterState.Crouching && CharacterState != eCharacterState.JetPackJumping) || _crouchWhenGrounded)
        {
            if (_isGrounded)
            {
                _crouchTimer = MaxCrouchTimer;
                _jumping = false;
                // A grounded crouch cancels any jump in progress and marks it finished.
                _jumpingReachedApex = true;
                _crouchWhenGrounded = false;
                _characterState = eCharacterState.Crouching;
            }
            else
            {
                _crouchWhenGrounded = true;
                // Crouching in the air cancels hover and forces a descent of at least
                // InAirDownSpeed: with InAirDownSpeed 10, a speed of +5 becomes -10, while -15 is
                // left as is.
                _inAirTimer = 0;
                if (_verticalSpeed > -InAirDownSpeed)
                {
                    _verticalSpeed = -InAirDownSpeed;
                }
            }
        }
    }

    /// <summary>
    /// Applies vertical physics for the frame: zeroes speed when blocked or running, counts hover
    /// time down, holds hover altitude, steers the jetpack ascent, or applies gravity.
    /// </summary>
    void ApplyGravity()
    {
        // A ceiling hit or the Running state ends any jump immediately and removes vertical speed.
        if (_upCollided || CharacterState == eCharacterState.Running)
        {
            _jumpingReachedApex = true;
            _verticalSpeed = 0;
        }

        if (_jumpingReachedApex)
        {
            if (_inAirTimer > 0)
            {
                // The hover timer only counts down after the jump is finished, so a pogo's timer
                // is not spent while it is still rising.
                _inAirTimer -= _deltaTime;
            }
            else
            {
                _inAirTimer = 0;
            }
        }

        // While the jump is finished and the runner is grounded or hovering, vertical speed is
        // held at 0, unless a pre-landing lateral input set _jumpTurn.
        if (_jumpingReachedApex && (_isGrounded || _inAirTimer > 0) && !_jumpTurn)
        {
            _verticalSpeed = 0;
            _jumping = false;
        }
        else if (CharacterState == eCharacterState.JetPackJumping && !_jumpingReachedApex && !_lose)
        {
            if (_jetpackAscendTimmer > Game.Instance.MaxJetPackAcsendTime)
            {
                _jumpingReachedApex = true;
                _verticalSpeed = 0;
                _jetpackAscendTimmer = 0;
                _targetRotation.x = 0;
            }
            else
            {

                // Target height follows the curve from the start height to JetpackJumpHeight:
                // start 0, JetpackJumpHeight 8 and curve value 0.5 give a target of 4.
                float targetPosY = _jetpackInitialPosition + _jetpackMotion.Evaluate(_jetpackAscendTimmer / Game.Instance.MaxJetPackAcsendTime) * (JetpackJumpHeight - _jetpackInitialPosition);
                // (target − y)/dt is the speed that would reach the target this frame; lerping
                // toward it with 2·dt smooths the climb.
                _verticalSpeed = Mathf.Lerp(_verticalSpeed, (targetPosY - transform.position.y) / _deltaTime, 2f * _deltaTime);
                // Pitch follows vertical speed: 10 degrees at rest, 0 at 2 units per second
                // upward, more negative when climbing faster.
                _targetRotation.x = -_verticalSpeed * 5 + 10;
                _jetpackAscendTimmer += _deltaTime;
            }
        }
        else
        {
            _targetRotation.x = 0;
            // A pogo jump falls at half gravity once its upward speed drops below 5, both near the
            // top and on the way down, until the jump is finished.
            if (CharacterState == eCharacterState.PogoJumping && _verticalSpeed < 5f && !_jumpingReachedApex)
            {
                _verticalSpeed -= Gravity * 0.5f * _deltaTime;
            }
            else if (!_isGrounded)
            {
                // On the ground gravity is not accumulated; any leftover speed is cleared once
                // Running is reached.
                _verticalSpeed -= Gravity * _deltaTime;
            }
        }
    }

    void movePlayer()
    {
        _movement = Vector3.forward * _forwardSpeed +
            Vector3.up * _verticalSpeed +
            _moveLateralDirection * _lateralSpeed;
        // Velocities in units per second are scaled by dt into this frame's displacement before
        // Move.
        _movement *= _deltaTime;

        _controller.Move(_movement);

        Vector3 bodyAngle = _body.eulerAngles;
        // eulerAngles reports 0–360; shifting values above 180 down by 360 lets the lerp toward
        // small signed targets take the short way, so 350 becomes −10.
        if (bodyAngle.y > 180)
        {
            bodyAngle.y -= 360f;
        }
        if (bodyAngle.x > 180)
        {
            bodyAngle.x -= 360f;
        }
        if (bodyAngle.z > 180)
        {
            bodyAngle.z -= 360f;
        }
        _body.eulerAngles = Vector3.Lerp(bodyAngle, _targetRotation, _deltaTime * 10f);
    }

    /// <summary>
    /// A timer is decremented while positive and clamped to 0 on the next call, so it can be
    /// slightly negative for one frame, and checks for exactly 0 succeed one frame after it runs
    /// out.
    /// </summary>
    void updateTimmers()
    {

        if (_crouchTimer > 0)
        {
            _crouchTimer -= _deltaTime;
        }
        else
        {
            _crouchTimer = 0;
        }
        if (ShoesTimer > 0)
        {
            ShoesTimer -= _deltaTime;
        }
        else
        {
            ShoesTimer = 0;
        }

        if (BoardTimer > 0)
        {
            BoardTimer -= _deltaTime;
        }
        else
        {
            BoardTimer = 0;
        }
    }


    void Update()
    {

        _deltaTime = Time.deltaTime;

        updateTimmers();
        // Ground probes run first so every input and state rule this frame sees the same grounded
        // values.
        _isGrounded = checkIsGrounded();
        _isPreGrounded = checkIsPreGrounded();


        equipPowerUpObject();

        if (GameStarted && !_lose)
        {
            checkCollectableCollision();
            checkFrontCollision();
            // A side hit is reported for a single frame: the frame after a hit skips the raycast
            // and clears the flag.
            if (SideCollided)
            {
                SideCollided = false;
            }
            else
            {
                SideCollided = checkSideCollision();
            }
            if (FrontCollided || SideCollided)
            {
                // Any hit records a pull-back point 2 units behind the runner for the post-lose
                // movement.
                _targetPositionZ = transform.position.z - 2;
            }
            checkUpCollision();

            UpdateDoubleTap();
            UpdateSmoothedMovementDirection();

            Jump();
            // Crouch runs after Jump, so a grounded crouch on the same frame overrides the jump's
            // state and clears _jumping.
            Crouch();

            if (_turning && _isGrounded && !_returning && !IsCrouch && CharacterState != eCharacterState.JetPackJumping)
            {
                _characterState = eCharacterState.Turning;
            }

            if (_crouchTimer == 0 && CharacterState == eCharacterState.Crouching)
            {
                _characterState = eCharacterState.Running;
            }

            if (_isGrounded && !_jumping && !_turning && _crouchTimer == 0 && !_returning)
            {
                _characterState = eCharacterState.Running;
            }

            if (_isGrounded && _jumping)
            {
                _jumpingInGroudCount += 1;
            }
            else
            {
                _jumpingInGroudCount = 0;
            }

            // Three grounded frames while still flagged as jumping (for example, after a landing)
            // force Running, which lets ApplyGravity finish the jump; a jetpack flight is exempt.
            if (_jumpingInGroudCount > 2 && CharacterState != eCharacterState.JetPackJumping)
            {
                _characterState = eCharacterState.Running;
            }

            // A side hit during a lane change slows forward speed to 35% unless a board is active,
            // and reverts to the previous lane once; _returning prevents repeating it until
            // calcLane clears it.
            if (!FrontCollided && SideCollided && _turning && !_returning)
            {
                if (BoardTimer == 0)
                {
                    _forwardSpeed *= 0.35f;
                }
                returnPositionX();
                _returning = true;
            }

            // Descending with no hover left and off the ground gives Falling, or PreGround when
            // ground lies within the longer pre-ground ray.
            if (_verticalSpeed < 0 && _inAirTimer == 0 && !_isGrounded)
            {
                if (!_isPreGrounded)
                {
                    _characterState = eCharacterState.Falling;
                }
                else
                {
                    _characterState = eCharacterState.PreGround;
                }
            }
        }
        else if (_lose)
        {
            // After losing, the state is Lose or Atrapa, depending on the Atrapado flag.
            if (_atrapado)
            {
                _characterState = eCharacterState.Atrapa;
            }
            else
            {
                _characterState = eCharacterState.Lose;
            }
            // Still called while lost so the runner is pulled back toward _targetPositionZ;
            // calcLane is skipped inside it when lost.
            UpdateSmoothedMovementDirection();
            _crouchTimer = 0;
            ShoesTimer = 0;
            BoardTimer = 0;
            _inAirTimer = 0;
            _jetpackAscendTimmer = 0;
            _upCollided = false;
        }
        ApplyGravity();
        movePlayer();
    }

    /// <summary>
    /// Power-up visuals follow the timers and flags every frame; the jetpack shows only during a
    /// jetpack jump's hover.
    /// </summary>
    void equipPowerUpObject()
    {
        _jetpackObject.SetActive(_inAirTimer > 0 && CharacterState == eCharacterState.JetPackJumping);
        _shoesObject.SetActive(ShoesTimer > 0);
        _boardObject.SetActive(BoardTimer > 0);
        _magnetObject.SetActive(Magnet);
    }

    void OnControllerColliderHit(ControllerColliderHit hit)
    {
    }

    /// <summary>
    /// Casts left, and only on a miss right, from 1 unit above the feet, reaching 1.25 × the
    /// controller radius on the obstacle layer.
    /// </summary>
    bool checkSideCollision()
    {
        bool hasCollided = false;

        float playerWidth = GetComponent<CharacterController>().radius;
        Vector3 heightOrigin = transform.position + Vector3.up;

        RaycastHit[] hitList;

        hitList = Physics.RaycastAll(heightOrigin, Vector3.left, playerWidth * 1.25f, _layerObstacles);

        if (hitList.Length > 0)
        {
            hasCollided = true;
        }
        else
        {
            hitList = Physics.RaycastAll(heightOrigin, Vector3.right, playerWidth * 1.25f, _layerObstacles);
            if (hitList.Length > 0)
            {
                hasCollided = true;
            }
        }
        return hasCollided;
    }

    /// <summary>
    /// A low ray at 0.4 up checks first; the high ray at 0.9 × Height runs only when not crouching,
    /// so a crouch passes under high obstacles, and a high-only hit also sets _frontUpCollided.
    /// </summary>
    void checkFrontCollision()
    {
        FrontCollided = false;
        _frontUpCollided = false;

        float playerWidth = GetComponent<CharacterController>().radius;
        Vector3 heightOrigin = transform.position + Vector3.up * 0.4f;
        RaycastHit[] hitList;

        hitList = Physics.RaycastAll(heightOrigin, Vector3.forward, playerWidth * 2f, _layerObstacles);

        if (hitList.Length > 0)
        {
            FrontCollided = true;
        }
        else
        {
            if (_crouchTimer == 0)
            {
                heightOrigin.y = transform.position.y + Height * 0.9f;
                hitList = Physics.RaycastAll(heightOrigin, Vector3.forward, playerWidth * 2f, _layerObstacles);

                if (hitList.Length > 0)
                {
                    FrontCollided = true;
                    _frontUpCollided = true;
                }
            }
        }
    }

    void checkUpCollision()
    {
        _upCollided = false;
        // Starts at half Height, 0.25 ahead, and casts up half Height, covering the body's upper
        // half; the runner's own collider is ignored.
        Vector3 heightOrigin = transform.position + Vector3.up * Height * 0.5f + Vector3.forward * 0.25f;
        RaycastHit[] hitList;

        hitList = Physics.RaycastAll(heightOrigin, Vector3.up, Height * 0.5f, _layerObstacles);

        foreach (RaycastHit hit in hitList)
        {
            if (hit.collider.gameObject != gameObject)
            {
                _upCollided = true;
            }
        }
    }

    bool checkIsGrounded()
    {
        bool grounded = false;

        // The ray starts 0.5 above and 0.25 ahead of the feet and is 0.6 long, reaching 0.1 below
        // them; a second ray 0.5 further back (0.25 behind) covers ledges behind the runner.
        Vector3 heightOrigin = transform.position + Vector3.up * 0.5f + Vector3.forward * 0.25f;
        float height = 0.6f;

        // Debug.DrawRay only draws in the editor's scene view and has no effect on the result.
        Debug.DrawRay(heightOrigin, Vector3.down * height, Color.green);

        RaycastHit[] hitList;

        hitList = Physics.RaycastAll(heightOrigin, Vector3.down, height, _layerObstacles);
        foreach (RaycastHit hit in hitList)
        {
            if (!grounded && hit.collider.gameObject != gameObject)
            {
                grounded = true;
            }
        }

        if (!grounded)
        {
            hitList = Physics.RaycastAll(heightOrigin + Vector3.back * 0.5f, Vector3.down, height, _layerObstacles);
            foreach (RaycastHit hit in hitList)
            {
                if (!grounded && hit.collider.gameObject != gameObject)
                {
                    grounded = true;
                }
            }
        }
        return grounded;
    }

    bool checkIsPreGrounded()
    {
        bool grounded = false;

        Vector3 heightOrigin = transform.position + Vector3.up * 0.5f + Vector3.forward * 0.25f;
        // Same probe as checkIsGrounded but 1.5 long, so it reports ground up to 1.0 below the
        // feet, used for PreGround and jump-turn detection.
        float height = 1.5f;

        Debug.DrawRay(heightOrigin, Vector3.down * height, Color.green);

        RaycastHit[] hitList;

        hitList = Physics.RaycastAll(heightOrigin, Vector3.down, height, _layerObstacles);
        foreach (RaycastHit hit in hitList)
        {
            if (!grounded && hit.collider.gameObject != gameObject)
            {
                grounded = true;
            }
        }

        if (!grounded)
        {
            hitList = Physics.RaycastAll(heightOrigin + Vector3.back * 0.5f, Vector3.down, height, _layerObstacles);
            foreach (RaycastHit hit in hitList)
            {
                if (!grounded && hit.collider.gameObject != gameObject)
                {
                    grounded = true;
                }
            }
        }
        return grounded;
    }

    void checkCollectableCollision()
    {
        float playerWidth = GetComponent<CharacterController>().radius;
        // Starts 1 unit behind the runner at 0.4 height and casts forward 1 unit, covering the
        // space the runner just moved through.
        Vector3 heightOrigin = transform.position + Vector3.up * 0.4f - Vector3.forward;
        RaycastHit[] hitList;

        hitList = Physics.RaycastAll(heightOrigin, Vector3.forward, 1, _layerCollectables);

        if (hitList.Length > 0)
        {
            // Only the first hit is handled per frame; objects tagged PowerUpCoin use
            // CoinController, and any other hit must carry a PowerUpController.
            if (hitList[0].transform.tag == "PowerUpCoin")
            {
                hitList[0].transform.GetComponent<CoinController>().Collide();
            }
            else
            {
                hitList[0].transform.GetComponent<PowerUpController>().Collide();
            }
        }
    }

    public bool getIsGrounded()
    {
        return _isGrounded;
    }

    public bool getIsPowerUpJumping()
    {
        return (CharacterState == eCharacterState.PogoJumping ||
            CharacterState == eCharacterState.JetPackJumping ||
            CharacterState == eCharacterState.ShoesJumping);
    }

    public bool getIsJumping()
    {
        return CharacterState == eCharacterState.Jumping;
    }

    public eCharacterType getCharacterType()
    {
        return _CharacterType;
    }

    public bool getIsDescending()
    {
		// Counts as descending only when falling faster than 1 unit per second.
		return _verticalSpeed < -1.0f;
    }

    public float getForwardVelocity()
    {
        return _forwardSpeed;
    }

    /// <summary>
    /// Returns hover time left only during a jetpack jump, otherwise 0; lane changes halve their
    /// yaw while it is positive.
    /// </summary>
    public float getJetPackTimer()
    {
        float value = 0;
        if (_inAirTimer > 0 && CharacterState == eCharacterState.JetPackJumping)
        {
            value = _inAirTimer;
        }

        return value;
    }

    public float getVerticalVelocity()
    {
        return _verticalSpeed;
    }

    public void setAnimateReward()
    {
        // Holds only while Update assigns no other state, as when GameStarted is false and the
        // runner has not lost.
        _characterState = eCharacterState.Reward;
    }

    public void setLose()
    {
        _lose = true;
    }

    public void setSkin(eSkinType index)
    {
        // The enum value is used as an index into _skinTextures, so it must be below the array
        // length.
        _bodyMaterial.SetTexture("_MainTex", _skinTextures[(int)index]);
    }

    public void setBoardSkin(Texture texture)
    {
        _boardObject.renderer.material.SetTexture("_MainTex", texture);
    }

    public bool getTurningLeft()
    {
        // The runner is moving left when its x is greater than the lane target.
        return transform.position.x > _targetPositionX;
    }

    public bool InTargetPosZ()
    {
        // True once the post-lose pull-back has brought z within 0.01 of the recorded point.
        return Mathf.Abs(transform.position.z - _targetPositionZ) < 0.01f;
    }
}
