/*
 * Coordinates an endless run. It owns the player and guard instances, the score, the coin count,
 * the magnet and score-multiplier timers and the run speed factor, and it switches GUI screens by
 * swapping prefabs. Update drives a state machine: play advances each frame, lose waits for the
 * guard to reach the player, and the flow then offers a paid continue, saves the score and shows
 * rewards or game over. Start calls Init, which builds the player, the guard and the spawner.
 * setPlay then refreshes the upgraded durations, pushes tuning into the player and starts the
 * player, guard and camera. Other objects reach it through the static Instance.
 */
using UnityEngine;
using System;

public class Game :  MonoBehaviour
{

    [SerializeField]
    bool _debug;

	[SerializeField]
	private float InAirDownSpeed;

	[SerializeField]
	private float MaxCrouchTimer;

	[SerializeField]
	private float JumpHeight;

	[SerializeField]
	private float PogoJumpHeight;

	[SerializeField]
	private float ShoesJumpHeight;

    [SerializeField]
    private float JetPackJumpHeight;

	[SerializeField]	
	private float MaxPogoJumpTimer;

	[SerializeField]
	private float MaxShoesTimer;

    [SerializeField]
    private float MaxJetPackJumpTimer;

	[SerializeField]
	private float MaxMagnetTimer;

	[SerializeField]
	private float MaxBoardTimer;

	[SerializeField]
	private float MaxScoreMultiplierTimer;

	[SerializeField]
	private float ScoreMultiplierLevel;

	[SerializeField]
	private float GuardMinDistance;

	[SerializeField]
    private float GuardMaxDistanceToLose;

	[SerializeField]
	private float GuardMaxDistance;

    [SerializeField]
    private float BaseRunSpeed = 15.0f;

    [SerializeField]
    private float MaxRunSpeed = 40;

    [SerializeField]
    private float _jetPackSpeedFactor = 2.0f;

    [SerializeField]
    private float _maxJetPackAcsendTime = 3.0f;

    [SerializeField]
    private float _guardNearMaxTimer = 3.0f;

    [SerializeField]
    private float _scoreMultiplier;

    [SerializeField]
    private SoundManager _sounds;

    [SerializeField]
    private MusicManager _music;

    private int _coinsCount;
	private float _magnetTimmer;
	private float _scoreMultiplierTimer;
	private float _score;
    private float _lastPlayerPositionZ;
    private int _runCount;
    private float _runSpeedFactor;

	[SerializeField]
	private float UpgradedMaxShoesTimer;
	[SerializeField]
	private float UpgradedMaxJetPackJumpTimer;
	[SerializeField]
	private float UpgradedMaxMagnetTimer;
	[SerializeField]
	private float UpgradedMaxBoardTimer;
	[SerializeField]
	private float UpgradedMaxScoreMultiplierTimer;
	[SerializeField]
	private float UpgradedScoreMultiplierLevel;


    private GameObject _player;
    private PlayerController _playerController;
    private GuardController _guardController;
    private PrefabsList _prefabs;
    private ObjetcSpawner _objetcSpawner;

    private static Game s_instance = null;
    public static Game Instance
    {
        get { return s_instance; }
    }

    void Awake()
    {
        // The first instance becomes Instance, and a later one destroys its whole GameObject.
        if (s_instance == null)
        {
            s_instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
    }

    void OnDestroy()
    {
        // Clears Instance only when it points here, so a destroyed duplicate cannot unset the live
        // one.
        if (s_instance == this)
        {
            s_instance = null;
        }
    }

    public float JetPackSpeedFactor
    {
        get { return _jetPackSpeedFactor; }
    }

    public float MaxJetPackAcsendTime
    {
        get { return _maxJetPackAcsendTime; }
    }

    public float GuardNearMaxTimer
    {
        get { return _guardNearMaxTimer; }
    }

    public MusicManager Music
    {
        get { return _music; }
        set { _music = value; }
    }

    public SoundManager Sounds
    {
        get { return _sounds; }
    }

    public GuardController GuardController
    {
        get { return _guardController; }
    }

    public bool NewRecord
    {
        get;
        set;
    }

    public bool SurpriseCollected
    {
        get;
        set;
    }

    public eSurpriseType SurpriseType
    {
        get;
        set;
    }

    public eGameState GameState
    {
        get;
        set;
    }


	// ------------------------------------------------------------------------

#region MONO_BEHAVIOUR_FUNCTIONS

    void Start()
    {
        _prefabs = GameObject.Find("PrefabsList").GetComponent<PrefabsList>();
        
        // In debug mode no GUI, spawner, player or guard is created here and the state stays wait,
        // so Update acts on nothing until the state is changed elsewhere.
        if (!_debug)
        {
            changeGui("GuiMainMenu");
            _objetcSpawner = GameObject.Find("ObjectSpawner").GetComponent<ObjetcSpawner>();
            Init();
        }
        else
        {
            GameState = eGameState.wait;
        }
    }

    void Init()
    {
        // Resets every per-run value; _runCount going back to 1 makes the first continue cost one
        // key.
        GameState = eGameState.wait;

        _coinsCount = 0;
        _score = 0;
        _lastPlayerPositionZ = 0;
        _magnetTimmer = 0;
        _scoreMultiplier = 1;
        _scoreMultiplierTimer = 0;
        _runCount = 1;

        // The player must exist before the guard, which is placed from the player's z, and before
        // the speed factor, which reads it.
        createPlayer();
        createGuard();
        calRunSpeedFactor();

        _objetcSpawner.Init();
    }

    void Update()
    {
        // The state checks are separate ifs rather than an else chain, so a state set in one block
        // is handled by a later block in the same frame; showcontinuar can become showreward and
        // be scored at once.
        if (GameState == eGameState.play)
        {
            play();
        }

        if (GameState == eGameState.lose)
        {
            lose();
        }

        if (GameState == eGameState.showcontinuar)
        {
            // Needs at least as many keys as the cost; fewer go straight to rewards.
            if (MyStore.Instance.getProductCount("keys") >= getKeysToContinue())
            {
                GameState = eGameState.wait;
                changeGui("GuiContinue");
            }
            else
                GameState = eGameState.showreward;
        }

        if (GameState == eGameState.showreward)
        {
            computeScore();
            GameState = eGameState.wait;

            // Invoke delays the next screen by two seconds while the state sits at wait, so Update
            // does nothing in the meantime.
            if (SurpriseCollected || NewRecord)
                Invoke("showRewards", 2.0f);
            else
                Invoke("showGameOver", 2.0f);
        }

        if (GameState == eGameState.showgameover)
        {
            GameState = eGameState.wait;
            changeGui("GuiGameOver");
        }
    }

    private void play()
    {
        updateTimers();

        calRunSpeedFactor();

        // A front hit with board time left uses up the board and clears nearby objects instead of
        // losing; a side hit is checked only when there is no front hit.
        if (_playerController.FrontCollided)
        {
            if (_playerController.BoardTimer > 0)
                useBoard();
            else
                setFrontCollided();
        }
        else if (_playerController.SideCollided)
            setSideCollided();

        // Score grows by the forward distance covered this frame times the current multiplier;
        // moving 2 units under a multiplier of 3 adds 6.
        _score += (_player.transform.position.z - _lastPlayerPositionZ) * _scoreMultiplier;
        _lastPlayerPositionZ = _player.transform.position.z;
    }

    private void lose()
    {
        _playerController.setLose();
        _guardController.setLose();

        _magnetTimmer = 0;

        float distanceBetweenAgents = (_player.transform.position - _guardController.transform.position).magnitude;
        // This runs every frame in the lose state; the state changes only once the guard is within
        // 0.01 units of the player and the player reports its target z as reached.
        if (distanceBetweenAgents < 0.01f && _playerController.InTargetPosZ())
        {
            _playerController.Atrapado = true;
            GameState = eGameState.showcontinuar;
        }
    }

    private void updateTimers()
    {
        // A timer can dip just below zero for one frame; the next frame clamps it to zero and ends
        // the magnet or resets the multiplier to 1.
        if (_magnetTimmer > 0)
        {
            _magnetTimmer -= Time.deltaTime;
        }
        else
        {
            _magnetTimmer = 0;

            if (_playerController.Magnet)
            {
                _playerController.Magnet = false;
            }
        }

        if (_scoreMultiplierTimer > 0)
        {
            _scoreMultiplierTimer -= Time.deltaTime;
        }
        else
        {
            _scoreMultiplierTimer = 0;
            _scoreMultiplier = 1.0f;
        }
    }

    private void calRunSpeedFactor()
    {
        // The factor rises with distance: at z 4000 it is 1 + 4000 × 0.00025 = 2. With the default
        // base 15 and max 40 it is capped at 40 / 15 ≈ 2.67, which is reached near z 6667.
        _runSpeedFactor = 1 + _player.transform.position.z * Common.cPositionFactor;

        if((_runSpeedFactor * BaseRunSpeed) > MaxRunSpeed)
        {
            _runSpeedFactor = MaxRunSpeed / BaseRunSpeed;
        }
    }
	#endregion

	// ------------------------------------------------------------------------
    
	#region REGIONES
	
	// ------------------------------------------------------------------------

    public void createPlayer()
    {
        Destroy(_player);

        // Spawns the prefab for the saved character type at z 7 after removing any previous
        // player.
        _player = (GameObject)Instantiate(_prefabs.getPlayer(Configuration.Instance.getCharacterType()), new Vector3(0, 0, 7), Quaternion.identity);
        _playerController = _player.GetComponent<PlayerController>();

        setPlayerValues();
    }

    private void setPlayerValues()
    {
        // Copies the Upgraded values as last computed; setPlay calls loadUpgradeLevels first, so a
        // new run gets the current upgrades.
        _playerController.GameStarted = false;
        _playerController.MaxShoesTimer = UpgradedMaxShoesTimer;
        _playerController.MaxJetpackJumpTimer = UpgradedMaxJetPackJumpTimer;
        _playerController.MaxBoardTimer = UpgradedMaxBoardTimer;
        _playerController.MaxPogoJumpTimer = MaxPogoJumpTimer;
        _playerController.MaxCrouchTimer = MaxCrouchTimer;
        _playerController.JumpHeight = JumpHeight;
        _playerController.PogoJumpHeight = PogoJumpHeight;
        _playerController.ShoesJumpHeight = ShoesJumpHeight;
        _playerController.JetpackJumpHeight = JetPackJumpHeight;
        _playerController.Gravity = Common.cGravity;
        _playerController.InAirDownSpeed = InAirDownSpeed;
        _playerController.BaseRunSpeed = BaseRunSpeed;
    }

    private void createGuard()
    {
        if (_guardController)
        {
            Destroy(_guardController.gameObject);
        }

        // Spawns the guard GuardMinDistance behind the player on the z axis, replacing any earlier
        // guard.
        _guardController = ((GameObject)Instantiate(_prefabs.getGuard(), new Vector3(0, 0, _player.transform.position.z - GuardMinDistance), Quaternion.identity)).GetComponent<GuardController>();
        _guardController.GameStarted = false;		
    }

    public void changeGui(string pGui)
    {
        // Removes every object tagged Gui before adding the requested prefab, clearing earlier
        // screens.
        GameObject[] gos = GameObject.FindGameObjectsWithTag("Gui");
        foreach (GameObject item in gos)
        {
            Destroy(item);
        }

        Instantiate(_prefabs.getGui(pGui));

    }
	
	public void useBoard()
	{
        // Board protection is used up by the first front collision.
        _playerController.BoardTimer = 0;
        _objetcSpawner.destroyAroundObjects();

	}

	private void setSideCollided()
	{
        _guardController.PlayerCollided = true;

        float distanceBetweenAgents = _player.transform.position.z - _guardController.transform.position.z;
        // A side hit loses only if the guard is less than GuardMaxDistanceToLose behind; otherwise
        // the guard is flagged and the run goes on.
        if(distanceBetweenAgents < GuardMaxDistanceToLose)
        {
            GameState = eGameState.lose;
        }
	}

	private void setFrontCollided()
    {
        Debug.Log("setFrontCollided");
		GameState = eGameState.lose;
        _magnetTimmer = 0;
        _playerController.Magnet = false;
        _guardController.PlayerCollided = true;
    }

	public void setCollectableCollided(ePowerUpType pType, Vector3 pPos, GameObject collectable)
	{
		switch (pType)
		{
	    case ePowerUpType.coin:
			addCoin();
			break;			
		case ePowerUpType.shoes:			
			// Shoes reset to the full upgraded duration instead of adding to the time left.
			_playerController.ShoesTimer = UpgradedMaxShoesTimer;
			break;		
		case ePowerUpType.pogo:			
			_playerController.PogoJump = true;
			// The pogo coin trail uses the pickup's x with the player's current height and depth.
			setPogoJump(new Vector3(pPos.x, _player.transform.position.y, _player.transform.position.z));
			break;
		case ePowerUpType.jetpack:
			_playerController.JetpackJump = true;
			setJetPackJump();
			break;
		case ePowerUpType.magnet:
			// Magnet time adds to whatever remains, so pickups stack.
			setMagnet();
			_playerController.Magnet = true;
			break;			
		case ePowerUpType.scoremultiplier:
			setScoreMultiplier();
			break;
		case ePowerUpType.surprisebox:
			setSurpriseBoxCollected();
			break;
		default:
			break;
		}	
	}
	
	public void setCharacterSelection()
	{
        changeGui("GuiCharacterSelection");
	}

    public void setBoardSelection()
    {
        changeGui("GuiBoardSelection");
    }
	
	public void setStore()
	{
        changeGui("GuiStore");
	}
	
	public void setMainMenu()
	{
        changeGui("GuiMainMenu");
	}
	
	private void showRewards()
    {
        changeGui("GuiRewards");
	}

	private void showGameOver()
	{
		GameState = eGameState.showgameover;
	}

    public void setPlay()
    {
		// Must run before setPlayerValues below, which copies the upgraded durations into the
		// player.
		loadUpgradeLevels();
		
        GameState = eGameState.play;
        NewRecord = false;
        SurpriseCollected = false;
        changeGui("GuiHud");
        setPlayerValues();

        _playerController.Init();
        _guardController.Init();

        // Turns on the camera's follow logic, which stays idle until this flag is set.
        GameObject.Find("Main Camera").GetComponent<CameraFollow>().GameStarted = true;
    }
	
	private void loadUpgradeLevels()
	{
		float increment = 0.2f;
		
		// Each upgrade level adds 20% of the base duration: a base of 10 with 2 levels gives 10 +
		// 10 × 0.2 × 2 = 14.
		UpgradedMaxShoesTimer = MaxShoesTimer + MaxShoesTimer * increment * MyStore.Instance.FindProductPowerUpUpgrade(ePowerUpType.shoes).Quantity;
		UpgradedMaxMagnetTimer = MaxMagnetTimer + MaxMagnetTimer * increment * MyStore.Instance.FindProductPowerUpUpgrade(ePowerUpType.magnet).Quantity;
		UpgradedMaxJetPackJumpTimer = MaxJetPackJumpTimer + MaxJetPackJumpTimer * increment * MyStore.Instance.FindProductPowerUpUpgrade(ePowerUpType.jetpack).Quantity;
		UpgradedMaxBoardTimer = MaxBoardTimer + MaxBoardTimer * increment * MyStore.Instance.FindProductPowerUpUpgrade(ePowerUpType.board).Quantity;
		UpgradedMaxScoreMultiplierTimer = MaxScoreMultiplierTimer + MaxScoreMultiplierTimer * increment * MyStore.Instance.FindProductPowerUpUpgrade(ePowerUpType.scoremultiplier).Quantity;
		// The multiplier starts at 2 and grows by ScoreMultiplierLevel per level; 0.5 per level
		// with 2 levels gives 3.
		UpgradedScoreMultiplierLevel = 2.0f + ScoreMultiplierLevel * MyStore.Instance.FindProductPowerUpUpgrade(ePowerUpType.scoremultiplier).Quantity;		
	}

    private void computeScore()
    {
        int savedscore = Configuration.Instance.getBestScore();
        // The score is floored before comparing, so a run of 99.9 counts as 99.
        int score = Mathf.FloorToInt(_score);

        if (score > savedscore)
        {
            NewRecord = true;
            Configuration.Instance.reportScore(score);
        }
    }

    public void setRestart()
    {
        _guardController.transform.position = _playerController.transform.position - Vector3.forward * GuardMaxDistance;

        // Init rebuilds the player and guard and clears the run totals before setPlay starts a
        // fresh run.
        Init();
        setPlay();
    }

    public void setContinue()
    {
        // Spends keys equal to the run count and then raises it, so successive continues cost 1,
        // 2, 3 and so on.
        MyStore.Instance.useProduct("keys", getKeysToContinue());
        _runCount++;

        _objetcSpawner.destroyAroundObjects();

        Vector3 playerPos = _player.transform.position;
        // Snaps the player back to the last multiple of the spawner's Distance and puts it on the
        // ground; with Distance 100, z 537 becomes 500.
        playerPos.z = Mathf.Floor(_player.transform.position.z / _objetcSpawner.Distance) * _objetcSpawner.Distance;
        playerPos.y = 0.0f;
        _player.transform.position = playerPos;

        _guardController.transform.position = _playerController.transform.position - Vector3.forward * GuardMaxDistance;
        GameObject.Find("Main Camera").GetComponent<CameraFollow>().initPlay();
        // setPlay leaves the score, coins and multiplier untouched, so the run carries on from its
        // totals.
        setPlay();
    }

#endregion


    // ------------------------------------------------------------------------

	#region UPDATES
	#endregion


    // ------------------------------------------------------------------------

	#region ACCESORS

    public float getBaseRunSpeed()
    {
        return BaseRunSpeed;
    }

    public float getRunSpeedFactor()
    {
        return _runSpeedFactor;
    }

    public float getInAirDownSpeed()
    {
        return InAirDownSpeed;
    }
	
	public float getJumpHeight()
	{
		return JumpHeight;
	}

	public float getPogoJumpHeight()
	{
		return PogoJumpHeight;
	}
	
	public float getMaxPogoJumpTimer()
	{
		return MaxPogoJumpTimer;
	}

	public float getShoesJumpHeight()
	{
		return ShoesJumpHeight;
	}
	
	public float getMaxShoesTimer()
	{
		// Returns the upgrade-adjusted duration rather than the base serialized value.
		return UpgradedMaxShoesTimer;
	}
	
	public float getMaxBoardTimer()
	{
		return UpgradedMaxBoardTimer;
	}

	public float getJetPackJumpHeight()
	{
		return JetPackJumpHeight;
	}
	
	public float getMaxJetPackJumpTimer()
	{
		return UpgradedMaxJetPackJumpTimer;
	}

	public float getGuardMaxDistance()
	{
		return GuardMaxDistance;
	}

	public float getGuardMinDistance()
	{
		return GuardMinDistance;
	}

    public PrefabsList getPrefabsList()
    {
        return _prefabs;
    }

	public GameObject getPlayer()
	{
		return _player;
	}

    public PlayerController getPlayerController()
    {
        return _playerController;
    }

    public CoinPool getCoinPool()
    {
        // Looks up the pool component on the spawner's GameObject on every call.
        return _objetcSpawner.GetComponent<CoinPool>();
    }

	public void addCoin()
	{
		_coinsCount++;
	}

	public int getCoinsCount()
	{
		return _coinsCount;
	}

	private void setMagnet()
	{
		_magnetTimmer += UpgradedMaxMagnetTimer;
	}


	private void setJetPackJump()
	{
		_objetcSpawner.setSpawnJetPackCoins();
	}

	private void setPogoJump(Vector3 pPogoPosition)
	{
		_objetcSpawner.setSpawnPogoCoins(pPogoPosition);
	}

	private void setSurpriseBoxCollected()
	{
		SurpriseCollected = true;
		// Random.Range with ints excludes the maximum, so the type is one of the values before max,
		// 0 to 3.
		SurpriseType = (eSurpriseType)UnityEngine.Random.Range(0, (int)eSurpriseType.max);
	}

	private void setScoreMultiplier()
	{
		_scoreMultiplierTimer += UpgradedMaxScoreMultiplierTimer;
		// The new level replaces any earlier multiplier, while the time stacks.
		_scoreMultiplier = UpgradedScoreMultiplierLevel;
	}


	
	public bool getMagnet()
	{
		return _magnetTimmer > 0;
	}

	public float getMagnetTimer()
	{
		return _magnetTimmer;
	}

	public float getBoardTimer()
	{
		return _playerController.BoardTimer;
	}
    
    public float getScoreMultiplier()
	{
		return _scoreMultiplier;
	}
	
	public float getScoreMultiplierTimer()
	{
		return _scoreMultiplierTimer;
	}

    public float getJetPackTimer()
    {
        return _playerController.getJetPackTimer();
    }

	public float getShoesTimer()
	{
		return _playerController.ShoesTimer;
	}
		
	public float getScore()
	{
		return _score;
	}
	
    public int getKeysToContinue()
    {
        // The continue cost equals the number of continues used this run plus one.
        return _runCount;
    }

	public bool getExisteSurpriseBox()
	{
		return _objetcSpawner.getExisteSurpriseBox();
	}

    public Transform getPowerUpsRoot()
    {
        return _objetcSpawner.getPowerUpsRoot();
    }

	#endregion
}
