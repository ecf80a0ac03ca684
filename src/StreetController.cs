/*
 * On Start, a street piece spawns the obstacle prefab for its street type at x 0, y 0 and its own
 * z. The obstacle is parented to the piece, so it is destroyed with it; SpawnObjects false skips
 * this.
 */
using UnityEngine;

public class StreetController : MonoBehaviour
{
    [SerializeField]
    private eStreetType _streetType;
    private PrefabsList _prefabs;

    public bool SpawnObjects = true;

    // Use this for initialization
    void Start()
    {
        _prefabs = Game.Instance.getPrefabsList();

        if (SpawnObjects)
        {
            spawnObtacles();
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    public eStreetType StreetType
    {
        get
        {
            return _streetType;
        }
    }

    private void spawnObtacles()
    {
        GameObject go;
        Vector3 newPosition = new Vector3(0, 0, transform.position.z);
        go = (GameObject)(Instantiate(
                               _prefabs.getObstacle(_streetType),
                               newPosition,
                               Quaternion.identity));
        go.transform.parent = transform;
    }
}
