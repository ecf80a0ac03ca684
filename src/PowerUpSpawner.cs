/*
 * A one-shot placeholder. In Start it gathers the power-up prefabs for its enabled flags and picks
 * one at random. It places that power-up at a random spawn point, snapped to the ground and to a
 * lane, under the power-ups root. It then destroys itself, whether or not anything spawned.
 */
using UnityEngine;
using System.Collections;

public class PowerUpSpawner : MonoBehaviour
{
    [SerializeField]
    private bool Pogo = false;
    [SerializeField]
    private bool Shoes = false;
    [SerializeField]
    private bool JetPack = false;
    [SerializeField]
    private bool Magnet = false;
    [SerializeField]
    private bool ScoreMultiplier = false;
    [SerializeField]
    private bool SurpriseBox = false;

    [SerializeField]
    private Transform[] _spawnPoints;

	// Use this for initialization
	void Start ()
    {
        spawn();
    }
	
	// Update is called once per frame
	void Update ()
    {
	
	}

    private void spawn()
    {
        System.Collections.ArrayList go = new System.Collections.ArrayList();

        if (Pogo)
        {
            go.Add(Game.Instance.getPrefabsList().getPowerUp(ePowerUpType.pogo));
        }

        if (Shoes)
        {
            go.Add(Game.Instance.getPrefabsList().getPowerUp(ePowerUpType.shoes));
        }

        if (JetPack)
        {
            go.Add(Game.Instance.getPrefabsList().getPowerUp(ePowerUpType.jetpack));
        }

        if (Magnet)
        {
            go.Add(Game.Instance.getPrefabsList().getPowerUp(ePowerUpType.magnet));
        }

        if (ScoreMultiplier)
        {
            go.Add(Game.Instance.getPrefabsList().getPowerUp(ePowerUpType.scoremultiplier));
        }

        // A surprise box is offered only if none has been collected and none exists yet.
        if (SurpriseBox && !Game.Instance.SurpriseCollected && !Game.Instance.getExisteSurpriseBox())
        {
            go.Add(Game.Instance.getPrefabsList().getPowerUp(ePowerUpType.surprisebox));
        }
        if (go.Count > 0)
        {
            // The int overload of Random.Range excludes its maximum, so every spawn point can be
            // chosen.
            Vector3 newPosition = _spawnPoints[Random.Range(0, _spawnPoints.Length)].position;
            RaycastHit hit;
            // Casts from 2 units above, down 50 units, to the first surface. If nothing is hit, y
            // becomes 0.
            if (Physics.Raycast(new Ray(newPosition + Vector3.up * 2, Vector3.down), out hit, 50))
            {
                newPosition.y = hit.point.y;
            }
            else
            {
                newPosition.y = 0;
            }
            // Snaps x to the nearest lane, the same way setSpawnPogoCoins does.
            if (newPosition.x < -(Common.cLaneWidth / 2))
            {
                newPosition.x = -Common.cLaneWidth;
            }
            else if (newPosition.x > Common.cLaneWidth / 2)
            {
                newPosition.x = Common.cLaneWidth;
            }
            else
            {
                newPosition.x = 0;
            }
            GameObject newPowerUp = (GameObject)Instantiate((GameObject)go[Random.Range(0, go.Count)],
                                             newPosition,
                                             Quaternion.identity);
            newPowerUp.transform.parent = Game.Instance.getPowerUpsRoot();
        }
        Destroy(gameObject);
    }
}
