/*
 * Streams level pieces and coin trails ahead of the player. The spawner's own transform is a z
 * cursor. When the player passes it, the cursor jumps _distance forward, street pieces far behind
 * are destroyed, and a new piece is created at the cursor from a repeating cycle of street types.
 * In debug mode the piece is cloned from tagged scene objects instead. Jetpack and pogo trails are
 * armed by their set methods, then emit coins each Update until their count runs out. Both trails
 * share _trailCoinsPosition and _trailCoinsCount. Init creates the parent objects that spawning
 * uses.
 */
using System;
using UnityEngine;

public class ObjetcSpawner : MonoBehaviour
{
    [SerializeField]
    private bool _debug = false;
    [SerializeField]
    private LayerMask _layer;
    /// <summary>
    /// Both the length of a street piece and the cursor's step.
    /// </summary>
    [SerializeField]
    private int _distance;
    [SerializeField]
    private int _maxObstacles;
    private GameObject _coins;
    private GameObject _streets;
    private GameObject _powerUps;
    private Transform _player;
    private PrefabsList _prefabs;
    private float _forwardSpeed;
    private bool _spawnJetPackCoins = false;
    private int _trailCoinsCount;
    private int _jetPackCoinsLane;
    private int _jetPackCoinsLastLane;
    private int _maxCoins;
    /// <summary>
    /// Fixed 0.1 s step for the pogo arc simulation, independent of frame time.
    /// </summary>
    private float _avanceDelta = 0.1f;
    private bool _spawnPogoCoins = false;
    private float _verticalSpeedPogoJump;
    private Vector3 _trailCoinsPosition;
    private float _coinInterval = 4f;
    private bool _spawnCoins = false;
    private int _coinsCount = 0;
    /// <summary>
    /// Counts jetpack coins since the last lane change; at _coinsToChangeLane (15) the lane
    /// changes.
    /// </summary>
    private int _coinsCountToChangeLane;
    private int _coinsToChangeLane = 15;
    private int _streetIndex;
    private int _streetCant;
    /// <summary>
    /// StreetCycle entries (type, count) that spawnStreets walks in order and loops.
    /// </summary>
    private System.Collections.ArrayList _streetCycle = new System.Collections.ArrayList();

    #region START: FUNCTIONS
    /// <summary>
    /// Initialize Spawner State
    /// </summary>
    public void Init()
    {
        // The Coins root is created once and kept across runs, since pooled coins are parented to
        // it. PowerUps and Streets are destroyed and recreated so each run starts empty.
        if (_coins == null)
        {
            _coins = new GameObject();
            _coins.name = "Coins";
        }

        if (_powerUps != null)
        {
            Destroy(_powerUps);
        }

        _powerUps = new GameObject();
        _powerUps.name = "PowerUps";


        if (_streets != null)
        {
            Destroy(_streets);
        }
        _streets = new GameObject();
        _streets.name = "Streets";

        _spawnJetPackCoins = false;
        _spawnPogoCoins = false;
        _trailCoinsCount = 0;

        // The cursor starts at the origin, so the first frame with the player past z 0 advances
        // it.
        transform.position = new Vector3(0, 0, 0);
        // The initial street counts as the first piece of entry 0 (cityFirst, 1). The next
        // spawnStreets raises the count to 2, exceeds 1, and moves on to entry 1 (city, 2).
        _streetIndex = 0;
        _streetCant = 1;
        _player = Game.Instance.getPlayer().transform;
        _prefabs = Game.Instance.getPrefabsList();

        if (!_debug)
        {
            spawnStreetInicial();
        }
        else
        {
            // Debug mode clones the scene's tagged Street and Complejo objects each time instead
            // of using the cycle, and hides the originals so only the clones show. The originals
            // are found on the first Init only; once hidden, a search would find a clone.
            if (!_streetTest)
            {
                _streetTest = GameObject.FindWithTag("Street");
                _moduloTest = GameObject.FindWithTag("Complejo");
            }
            _streetTest.SetActive(false);
            _moduloTest.SetActive(false);
            spawnStreetsDebug();
        }
    }
    #endregion

    #region UPDATE: FUNCTIONS
    private GameObject _streetTest;
    private GameObject _moduloTest;

    public int Distance
    {
        get
        {
            return _distance;
        }
    }

    public GameObject Coins
    {
        get
        {
            return _coins;
        }
    }

    /// <summary>
    /// Each count is how many consecutive pieces of that type spawn, e.g. city 2 gives two city
    /// pieces in a row.
    /// </summary>
    private void Start()
    {
        _streetCycle.Add(new StreetCycle(eStreetType.cityFirst, 1));
        _streetCycle.Add(new StreetCycle(eStreetType.city, 2));
        _streetCycle.Add(new StreetCycle(eStreetType.tunnel, 1));

        _streetCycle.Add(new StreetCycle(eStreetType.subwaySewer, 1));
        _streetCycle.Add(new StreetCycle(eStreetType.city, 1));
        _streetCycle.Add(new StreetCycle(eStreetType.tunnel, 1));
        _streetCycle.Add(new StreetCycle(eStreetType.subwayStreet, 1));
        _streetCycle.Add(new StreetCycle(eStreetType.tunnel, 1));
        _streetCycle.Add(new StreetCycle(eStreetType.forest, 3));
        _streetCycle.Add(new StreetCycle(eStreetType.forestFractured, 2));
        _streetCycle.Add(new StreetCycle(eStreetType.forest, 1));
        _streetCycle.Add(new StreetCycle(eStreetType.bridge, 2));
        _streetCycle.Add(new StreetCycle(eStreetType.beach, 4));
    }

    void Update()
    {
        if (!_player)
        {
            _player = Game.Instance.getPlayer().transform;
            return;
        }

        // For example, with _distance 50 and the cursor at 50, a player at 50.1 moves the cursor
        // to 100 and a piece spawns at z 100. It moves at most one step per frame.
        if (transform.position.z < _player.position.z)
        {
            transform.position = new Vector3(0, 0, transform.position.z + _distance);
            destroyBackObjects();
            if (!_debug)
            {
                spawnStreets();
            }
            else
            {
                spawnStreetsDebug();
            }
        }

        if (_spawnJetPackCoins)
        {
            spawnJetPackCoins();
        }

        if (_spawnPogoCoins)
        {
            spawnPogoCoins();
        }
    }

    /// <summary>
    /// Removes every Obstacle-tagged object with z below the player's z + 10, including those
    /// behind the player. SetActive(false) hides them at once, since Destroy only takes effect at
    /// the end of the frame.
    /// </summary>
    public void destroyAroundObjects()
    {
        float playerZPos = _player.position.z;
        float objectZPos;
        foreach (GameObject go in GameObject.FindGameObjectsWithTag("Obstacle"))
        {
            objectZPos = go.transform.position.z;
            if (objectZPos < playerZPos + 10)
            {
                go.SetActive(false);
                Destroy(go);
            }
        }
    }

    /// <summary>
    /// Only direct children of the Streets root are checked. For example, a player at 200 with
    /// _distance 50 removes pieces below z 130.
    /// </summary>
    private void destroyBackObjects()
    {
        foreach (Transform objeto in _streets.transform)
        {
            if (objeto.position.z < _player.position.z - _distance - 20)
            {
                Destroy(objeto.gameObject);
            }
        }
    }

    /// <summary>
    /// From a side lane (-1 or 1) it returns the centre. Otherwise it draws from -1, 0 or 1, since
    /// Range's int maximum is exclusive, and redraws until it gets a side lane.
    /// </summary>
    private int calLane(int lastlane)
    {
        int lane = 0;

        if (lastlane == -1 || lastlane == 1)
        {
            lane = 0;
        }
        else
        {
            while (lane == 0)
            {
                lane = UnityEngine.Random.Range(-1, 2);
            }
        }

        return lane;
    }

    private void spawnJetPackCoins()
    {
        // Each jetpack coin sits _coinInterval (4) units past the previous one; the position and
        // count are shared by the jetpack and pogo trails.
        _trailCoinsPosition = _trailCoinsPosition + new Vector3(0, 0, _coinInterval);

        // The first coin goes in a random lane from -1, 0 or 1.
        if (_trailCoinsCount == 0)
        {
            _jetPackCoinsLane = UnityEngine.Random.Range(-1, 2);
            _jetPackCoinsLastLane = _jetPackCoinsLane;
            _trailCoinsPosition.x = _jetPackCoinsLane * Common.cLaneWidth;
        }
        else if (_coinsCountToChangeLane == _coinsToChangeLane)
        {
            _coinsCountToChangeLane = 0;
            _jetPackCoinsLane = calLane(_jetPackCoinsLastLane);
            _trailCoinsPosition.x = Mathf.Lerp(_jetPackCoinsLane, _jetPackCoinsLastLane, 0.5f) * Common.cLaneWidth;
            _jetPackCoinsLastLane = _jetPackCoinsLane;
        }
        else
        {
            _trailCoinsPosition.x = _jetPackCoinsLane * Common.cLaneWidth;
        }

        GameObject coin = Game.Instance.getCoinPool().getCoin();
        coin.transform.position = _trailCoinsPosition;
        coin.transform.parent = _coins.transform;

        _trailCoinsCount++;
        _coinsCountToChangeLane++;
        
        // Stops when the emitted count equals _maxCoins.
        if (_trailCoinsCount == _maxCoins)
        {
            _spawnJetPackCoins = false;
        }
    }

    public void setSpawnJetPackCoins()
    {
        // The trail starts where the player will be after the ascent time at jetpack speed. The
        // added Vector3.up is then replaced by the jetpack height.
        _trailCoinsPosition = _player.position + Vector3.forward *
                                Game.Instance.MaxJetPackAcsendTime * 
                                Game.Instance.getRunSpeedFactor() *
                                Game.Instance.getBaseRunSpeed() *
                                Game.Instance.JetPackSpeedFactor +
                                Vector3.up;
        _trailCoinsPosition.y = Game.Instance.getJetPackJumpHeight();
        _spawnJetPackCoins = true;
        _trailCoinsCount = 0;
        _jetPackCoinsLane = 0;
        _jetPackCoinsLastLane = 0;
        _coinsCountToChangeLane = 0;
        _forwardSpeed = Game.Instance.getBaseRunSpeed() * Game.Instance.getRunSpeedFactor() * Game.Instance.JetPackSpeedFactor;
        // Flight time times speed, divided by the 4-unit spacing. For example, 5 s at 20 units/s
        // gives floor(100 / 4) = 25 coins.
        _maxCoins = Mathf.FloorToInt(Game.Instance.getMaxJetPackJumpTimer() * _forwardSpeed / _coinInterval);
    }

    /// <summary>
    /// Steps the pogo arc by 0.1 s each Update. Vertical speed drops by full gravity while above 5
    /// and by half gravity below that, which flattens the fall. Each step also moves forward by run
    /// speed * 0.1. While vertical speed is under 10, a row of three coins covers all lanes;
    /// otherwise one coin goes in the pogo's lane. It stops after 16 steps.
    /// </summary>
    private void spawnPogoCoins()
    {
        GameObject coin;
        int maxCoins = 15;

        if (_verticalSpeedPogoJump > 5)
        {
            _verticalSpeedPogoJump = _verticalSpeedPogoJump - Common.cGravity * _avanceDelta;
        }
        else
        {
            _verticalSpeedPogoJump = _verticalSpeedPogoJump - Common.cGravity * 0.5f * _avanceDelta;
        }
        _trailCoinsPosition = _trailCoinsPosition + new Vector3(0, _verticalSpeedPogoJump * _avanceDelta, _forwardSpeed * _avanceDelta);
        if (_verticalSpeedPogoJump < 10)
        {
            Vector3 auxPosition = _trailCoinsPosition;
            auxPosition.x = 0;
            coin = Game.Instance.getCoinPool().getCoin();
            coin.transform.position = auxPosition + Vector3.left * Common.cLaneWidth;
            coin.transform.parent = _coins.transform;
            coin = Game.Instance.getCoinPool().getCoin();
            coin.transform.position = auxPosition + Vector3.right * Common.cLaneWidth;
            coin.transform.parent = _coins.transform;
            coin = Game.Instance.getCoinPool().getCoin();
            coin.transform.position = auxPosition;
            coin.transform.parent = _coins.transform;
        }
        else
        {
            coin = Game.Instance.getCoinPool().getCoin();
            coin.transform.position = _trailCoinsPosition;
            coin.transform.parent = _coins.transform;
        }

        _trailCoinsCount++;
        if (_trailCoinsCount > maxCoins)
        {
            _spawnPogoCoins = false;
        }
    }

    public void setSpawnPogoCoins(Vector3 pPogoPosition)
    {
        _spawnPogoCoins = true;
        _trailCoinsCount = 0;
        // sqrt(2hg) is the launch speed that reaches height h under gravity g. For example, h 5
        // and g 20 give about 14.1.
        _verticalSpeedPogoJump = Mathf.Sqrt(2 * 
                                Game.Instance.getPogoJumpHeight() * Common.cGravity);
        _trailCoinsPosition = pPogoPosition + Vector3.up;
        // x snaps to the nearest lane: beyond half a lane width to either side gives that side
        // lane, otherwise the centre.
        if (_trailCoinsPosition.x < -(Common.cLaneWidth / 2))
        {
            _trailCoinsPosition.x = -Common.cLaneWidth;
        }
        else if (_trailCoinsPosition.x > Common.cLaneWidth / 2)
        {
            _trailCoinsPosition.x = Common.cLaneWidth;
        }
        else
        {
            _trailCoinsPosition.x = 0;
        }
        _forwardSpeed = Game.Instance.getBaseRunSpeed() * 
                         Game.Instance.getRunSpeedFactor();
    }

    private void spawnStreetInicial()
    {
        GameObject go = (GameObject)(Instantiate(
            _prefabs.StreetInicial,
            Vector3.zero,
            Quaternion.identity));
        go.transform.parent = _streets.transform;
    }

    /// <summary>
    /// _streetCant counts pieces of the current entry. When it exceeds the entry's Cantidad, it
    /// moves to the next entry, wrapping to 0 after the last, then spawns that type at the cursor.
    /// </summary>
    private void spawnStreets()
    {
        _streetCant++;
        if (_streetCant > ((StreetCycle)(_streetCycle[_streetIndex])).Cantidad)
        {
            _streetCant = 1;
            _streetIndex++;
            if (_streetIndex >= _streetCycle.Count)
            {
                _streetIndex = 0;
            }
        }
        GameObject go = (GameObject)(Instantiate(
            _prefabs.getStreet(((StreetCycle)(_streetCycle[_streetIndex])).Street),
            transform.position, 
            Quaternion.identity));
        go.transform.parent = _streets.transform;
    }

    /// <summary>
    /// Scans the power-up root's children. Each child needs a PowerUpController, since its result
    /// is used directly.
    /// </summary>
    public bool getExisteSurpriseBox()
    {
        foreach (Transform pwrup in _powerUps.transform)
        {
            if (pwrup.gameObject.GetComponent<PowerUpController>().PowerUpType == ePowerUpType.surprisebox)
            {
                return true;
            }
        }
        return false;
    }

    public Transform getPowerUpsRoot()
    {
        return _powerUps.transform;
    }

    /// <summary>
    /// Instantiate copies the active state, and Init deactivated the originals, so each clone is
    /// activated.
    /// </summary>
    private void spawnStreetsDebug()
    {
        GameObject go = (GameObject)(Instantiate(_streetTest, transform.position,
            Quaternion.identity));
        go.transform.parent = _streets.transform;
        go.SetActive(true);
        go = (GameObject)(Instantiate(_moduloTest, transform.position,
            Quaternion.identity));
        go.transform.parent = _streets.transform;
        go.SetActive(true);
    }
    #endregion

}
