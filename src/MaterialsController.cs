/*
 * Animates a world-bending shader effect by writing a _curveAxis offset and a _distanceFactor into
 * three material arrays. Each time the player moves forward by more than _maxDistance, each axis
 * target may flip sign. The current offsets then move toward the targets at a speed tied to the
 * player's forward velocity, and the materials are rewritten only while that movement lasts. In
 * debug mode the offsets start at zero and never change.
 */
using UnityEngine;

public class MaterialsController : MonoBehaviour {
    [SerializeField]
    bool _debug;
	[SerializeField]
	float DespX;
	[SerializeField]
	float DespY;
	[SerializeField]
	float _distanceFactor;
	[SerializeField]
	float _maxDistance;
	[SerializeField]
	float _vel;
	[SerializeField]
	Material[] _players;
	[SerializeField]
	Material[] _boards;
	[SerializeField]
	Material[] _objects;

	float _targetDespX;
	float _targetDespY;
	float _currentDespX;
	float _currentDespY;
	float _lastPosition;
	Transform _player;

	bool _updateMaterials;

	// Use this for initialization
	void Start () 
	{
		_player = GameObject.FindWithTag("Player").transform;
		_lastPosition = _player.position.z;

        if (!_debug)
        {
            _targetDespX = DespX;
            _targetDespY = DespY;
            _currentDespX = DespX;
            _currentDespY = DespY;
        }
        else
        {
            _targetDespX = 0;
            _targetDespY = 0;
            _currentDespX = 0;
            _currentDespY = 0;
        }

		_updateMaterials = false;
		

		updateMaterials();
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(!_player)
		{
			_player = GameObject.FindWithTag("Player").transform;
			return;
		}

        // Without braces, this if governs only the following if block.
        if(!_debug)
		if(_player.position.z - _lastPosition > _maxDistance)
		{
			_lastPosition = _player.position.z;
			_updateMaterials = true;
			changeTargets();
		}

        if (_updateMaterials && !_debug)
        {
            updateCurrent();
            updateMaterials();
        }
	}

	private void updateCurrent()
	{
		// Step speed scales with forward velocity: a velocity of 20 with _vel 2 gives 20 × 0.1 × 2
		// = 4 units per second.
		float vel = _player.GetComponent<PlayerController>().getForwardVelocity() * 0.1f * _vel;
		
		if(_currentDespX > _targetDespX)
		{
			_currentDespX = _currentDespX - vel * Time.deltaTime;
		}
		else
		{
			_currentDespX = _currentDespX + vel * Time.deltaTime;
		}
		
		if(_currentDespY > _targetDespY)
		{
			_currentDespY = _currentDespY - vel * Time.deltaTime;
		}
		else
		{
			_currentDespY = _currentDespY + vel * Time.deltaTime;
		}
		
		// Rewriting stops once both axes are within 0.1 of their targets.
		_updateMaterials = (Mathf.Abs(_currentDespX - _targetDespX) > 0.1f || Mathf.Abs(_currentDespY - _targetDespY) > 0.1f);
	}

	private void changeTargets()
	{
		// Random.Range with ints excludes the upper bound, so each axis flips with a one-in-three
		// chance.
		if(UnityEngine.Random.Range(0, 3)==0)
			_targetDespX = -_targetDespX;
		
		if(UnityEngine.Random.Range(0, 3)==0)
			_targetDespY = -_targetDespY;
	}

	private void updateMaterials()
	{
		foreach(Material l_material in _players)
		{			
			l_material.SetVector("_curveAxis", new Vector4(_currentDespX, _currentDespY,0.0f,0.0f));	
			l_material.SetFloat("_distanceFactor", _distanceFactor);
		}
		
		foreach(Material l_material in _boards)
		{			
			l_material.SetVector("_curveAxis", new Vector4(_currentDespX, _currentDespY,0.0f,0.0f));	
			l_material.SetFloat("_distanceFactor", _distanceFactor);
		}
		
		foreach(Material l_material in _objects)
		{			
			l_material.SetVector("_curveAxis", new Vector4(_currentDespX, _currentDespY,0.0f,0.0f));	
			l_material.SetFloat("_distanceFactor", _distanceFactor);
		}

	}

	/// <summary>
	/// Zeroes the offsets and the distance factor and writes them back, leaving the materials
	/// unbent once this object is gone.
	/// </summary>
	void OnDestroy()
	{
		_currentDespX = 0;
		_currentDespY = 0;
		_distanceFactor = 0;

		updateMaterials();
	}
}
