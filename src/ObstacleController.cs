using UnityEngine;

/// <summary>
/// Holds the street type an obstacle prefab belongs to.
/// </summary>
public class ObstacleController : MonoBehaviour
{
    [SerializeField]
    private eStreetType _streetType;

	// Use this for initialization
	void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}

    public eStreetType StreetType
    {
        get
        {
            return _streetType;
        }
    }
}
