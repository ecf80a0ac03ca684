/*
 * Turns the player controller's per-frame character state into Animator clip changes. Each Update
 * reads the controller's state, grounded flag and board timer, and swaps between the normal and
 * board clip sets. checkChangeAnimation then decides whether a new clip should start: at once,
 * three frames after certain run-to-air changes, or when shoes or a buffered crouch begin. animate
 * cross-fades to the clip for the current state and records that state for the next frame's
 * comparison. Clips are addressed by name, so the Animator controller needs states named after the
 * assigned clips.
 */
using UnityEngine;

public class PlayerAnimator : MonoBehaviour
{
    /// <summary>
    /// Clips that do not depend on board mode; animate reads them directly from _uniqueAnimations
    /// whether or not a board is active.
    /// </summary>
    [System.Serializable]
    public class UniqueAnimations
    {
        [SerializeField] public AnimationClip waitAnimation;
        [SerializeField] public AnimationClip loseAnimation;
        [SerializeField] public AnimationClip loseCaeAnimation;
        [SerializeField] public AnimationClip loseVuelaAnimation;
        [SerializeField] public AnimationClip rewardAnimation;
        [SerializeField] public AnimationClip atrapaAnimation;
    }

    /// <summary>
    /// One full set of movement clips; the two serialized instances, normal and board, are swapped
    /// into _animations by Update according to the controller's BoardTimer.
    /// </summary>
    [System.Serializable]
    public class Animations
    {
        [SerializeField] public AnimationClip runAnimation;
        [SerializeField] public AnimationClip shoesRunAnimation;
        [SerializeField] public AnimationClip jumpAnimation;
        [SerializeField] public AnimationClip jumpShoesAnimation;
        [SerializeField] public AnimationClip jumpPogoAnimation;
        [SerializeField] public AnimationClip jumpJetPackAnimation;
        [SerializeField] public AnimationClip turnAnimation;
        [SerializeField] public AnimationClip lateralShockAnimation;
        [SerializeField] public AnimationClip crouchAnimation;
        [SerializeField] public AnimationClip fallAnimation;
        [SerializeField] public AnimationClip fallToCrouchAnimation;
    }

    [SerializeField]
    private Animations _normalAnimations;
    [SerializeField]
    private Animations _boardAnimations;
    [SerializeField]
    private UniqueAnimations _uniqueAnimations;
    [SerializeField]
    private float velocity;

    /// <summary>
    /// Clip set in use this frame; Init points it at the normal set, and Update compares it by
    /// reference to detect a board start or end.
    /// </summary>
    private Animations _animations;
    private bool _lose = false;
    float _blendTime;

    //Sirve solo si la animacion de caida se levanta agachanda 
    bool _fallToCrouchPlayed = false;

    public bool GameStarted { get; set; }

    [SerializeField]
    private Animator _animation;

    private PlayerController _playerController;

    /// <summary>
    /// State seen on the previous animate call, or the changeAnimation sentinel that forces the
    /// next frame to be treated as a state change.
    /// </summary>
    eCharacterState _lastCharacterState;
    eCharacterState _characterState;

    float _deltaTime;

    /// <summary>
    /// Awake (Init) runs before Start, and Update only after Start, so _playerController is set
    /// before Update first reads it.
    /// </summary>
    void Start()
    {
        _playerController = GetComponent<PlayerController>();
    }

    void Awake()
    {
        Init();
    }

    public void Init()
    {
        _characterState = eCharacterState.Wait;
        // changeAnimation differs from any state the controller reports, so the first
        // checkChangeAnimation always sees a change and plays the Wait clip.
        _lastCharacterState = eCharacterState.changeAnimation;
        _animations = _normalAnimations;
    }

    void Update()
    {
        // Reset every frame and set true only on the single frame animate handles a non-crouch
        // Turning change, so the Animator gets a one-frame pulse.
        _animation.SetBool("turn", false);
        _characterState = _playerController.CharacterState;
        if (_playerController.getIsGrounded())
        {
            _fallToCrouchPlayed = false;
        }

        // Switching clip sets marks the last state as changeAnimation, so checkChangeAnimation
        // replays the current state from the new set on this same frame (frameChange becomes 0).
        if (_playerController.BoardTimer > 0)
        {
            if (_animations != _boardAnimations)
            {
                _animations = _boardAnimations;
                _lastCharacterState = eCharacterState.changeAnimation;
            }
        }
        else if (_animations != _normalAnimations)
        {
            _animations = _normalAnimations;
            _lastCharacterState = eCharacterState.changeAnimation;
        }
        checkChangeAnimation();
        animate();
    }

    /// <summary>
    /// Set by checkChangeAnimation and consumed (reset) by animate, so a requested clip change
    /// fires once.
    /// </summary>
    bool _change = false;

    /// <summary>
    /// Frames the current state has lasted since the last reset; compared against frameChange to
    /// fire a delayed change.
    /// </summary>
    int _count = 0;

    /// <summary>
    /// Tracks whether the shoes clip variant was last chosen, so shoes starting or ending triggers
    /// exactly one replay.
    /// </summary>
    bool _shoesAnimation = false;


    /// <summary>
    /// Delay in frames before a state change is animated: 3 for the listed run-to-air transitions,
    /// otherwise 0.
    /// </summary>
    int frameChange;

    void checkChangeAnimation()
    {
        if (_lastCharacterState != _characterState)
        {
            // Running right after Turning neither resets the counter nor sets a delay, so the turn
            // pulse's Animator transition is left to return to running on its own.
            if (!(_characterState == eCharacterState.Running && _lastCharacterState == eCharacterState.Turning))
            {
                if ((_characterState == eCharacterState.Falling && _lastCharacterState == eCharacterState.Running) ||
                    (_characterState == eCharacterState.Jumping && _lastCharacterState == eCharacterState.Running) ||
                    (_characterState == eCharacterState.Falling && _lastCharacterState == eCharacterState.Turning))
                {
                    // Example: Running to Jumping sets frameChange 3; animate then records
                    // Jumping, the next frames count 1, 2, 3, and the jump clip cross-fades on the
                    // third frame after the change, unless the state changes again first.
                    frameChange = 3;
                }
                else
                {
                    frameChange = 0;
                }
                _count = 0;
            }
        }
        else
        {
            _count++;
        }
        // With frameChange 0 this fires on the change frame itself; because _count keeps growing
        // afterwards, each delay fires only once.
        if (_count == frameChange)
        {
            _change = true;
        }

        // ShoesTimer is compared with 0 exactly; the controller clamps it to 0 one frame after it
        // runs out, so the switch back to the plain run clip follows that clamp.
        if (_playerController.ShoesTimer > 0 && !_shoesAnimation)
        {
            _change = true;
            _shoesAnimation = true;
        }
        else if (_playerController.ShoesTimer == 0 && _shoesAnimation)
        {
            _change = true;
            _shoesAnimation = false;
        }
        else if (_playerController.CrouchWhenGrounded && _characterState == eCharacterState.Falling && !_fallToCrouchPlayed)
        {
            // Replays Falling while a crouch is buffered in the air, so the fall-to-crouch clip
            // starts once; animate then sets _fallToCrouchPlayed, and landing clears it.
            _change = true;
        }
    }


    AnimationClip _currentAnimation;

    void animate()
    {
        // Magnet is pushed every frame, independent of whether a clip change fires.
        _animation.SetBool("magnet", _playerController.Magnet);
        if (_change)
        {
            _change = false;
            // Every change starts from the same 0.15 s blend; run() may lengthen it.
            _blendTime = 0.15f;
            switch (_characterState)
            {
                case eCharacterState.Jumping:
                    // CrossFade takes an Animator state name, so each clip's name must match a
                    // state in the controller.
                    _animation.CrossFade(_animations.jumpAnimation.name, _blendTime);
                    break;
                case eCharacterState.ShoesJumping:
                    _animation.CrossFade(_animations.jumpShoesAnimation.name, _blendTime);
                    break;
                case eCharacterState.PogoJumping:
                    _animation.CrossFade(_animations.jumpPogoAnimation.name, _blendTime);
                    break;
                case eCharacterState.JetPackJumping:
                    _animation.CrossFade(_animations.jumpJetPackAnimation.name, _blendTime);
                    break;
                case eCharacterState.Crouching:
                    _animation.CrossFade(_animations.crouchAnimation.name, _blendTime);
                    break;
                case eCharacterState.Falling:
                    // A crouch buffered in the air picks the fall-to-crouch clip and marks it
                    // played, which stops checkChangeAnimation from requesting it again before
                    // landing.
                    if (_playerController.CrouchWhenGrounded)
                    {
                        _fallToCrouchPlayed = true;
                        _animation.CrossFade(_animations.fallToCrouchAnimation.name, _blendTime);
                    }
                    else
                    {
                        _animation.CrossFade(_animations.fallAnimation.name, _blendTime);
                    }
                    break;
                case eCharacterState.PreGround:
                    if (_playerController.CrouchWhenGrounded)
                    {
                        _animation.CrossFade(_animations.crouchAnimation.name, _blendTime);
                    }
                    else
                    {
                        run();
                    }
                    break;
                case eCharacterState.Running:
                    run();
                    break;
                case eCharacterState.Turning:
                    // Turning out of a crouch cross-fades the turn clip directly; any other turn
                    // only raises the one-frame turn flag.
                    if (_lastCharacterState == eCharacterState.Crouching)
                    {
                        _animation.CrossFade(_animations.turnAnimation.name, _blendTime);
                    }
                    else
                    {
                        _animation.SetBool("turn", true);
                    }
                    break;

                case eCharacterState.Returning:
                    // Lateral shock and capture use Play on layer 0, switching instantly without a
                    // blend.
                    _animation.Play(_animations.lateralShockAnimation.name, 0);
                    break;
                case eCharacterState.Reward:
                    _animation.CrossFade(_uniqueAnimations.rewardAnimation.name, _blendTime);
                    break;
                case eCharacterState.Wait:
                    _animation.CrossFade(_uniqueAnimations.waitAnimation.name, _blendTime);
                    break;
                case eCharacterState.Lose:
                    _animation.CrossFade(_uniqueAnimations.loseAnimation.name, _blendTime);
                    break;
                case eCharacterState.Atrapa:
                    _animation.Play(_uniqueAnimations.atrapaAnimation.name, 0);
                    break;
            }
        }
        // Recorded every frame, including frames without a change, so a state that persists counts
        // toward frameChange on following frames.
        _lastCharacterState = _characterState;
    }

    /// <summary>
    /// Picks the run clip by shoes state. Called only from animate() after _blendTime is set.
    /// </summary>
    void run()
    {
        // Leaving a Returning shock back into running blends over 0.75 s (0.15 × 5) instead of
        // 0.15 s.
        if (_lastCharacterState == eCharacterState.Returning)
        {
            _blendTime *= 5;
        }
        if (_shoesAnimation)
        {
            _animation.CrossFade(_animations.shoesRunAnimation.name, _blendTime);
        }
        else
        {
            _animation.CrossFade(_animations.runAnimation.name, _blendTime);
        }
    }

}
