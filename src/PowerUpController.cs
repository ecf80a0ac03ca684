/*
 * A spinning collectable that reports pickup to Game. Player contact leads to Collide. A pogo
 * stays and plays its animation; any other type is hidden and destroyed.
 */
using UnityEngine;

public class PowerUpController : MonoBehaviour
{
    [SerializeField]
    public ePowerUpType PowerUpType;
    [SerializeField]
    private Animation _animation;
    [SerializeField]
    private Transform _surprisePoint;
    [SerializeField]
    private bool _rotate = true;

    public bool Rotate
    {
        get
        {
            return _rotate;
        }
        set
        {
            _rotate = value;
        }
    }

    public Transform SurprisePoint
    {
        get
        {
            return _surprisePoint;
        }
        set
        {
            _surprisePoint = value;
        }
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (_rotate)
        {
            // Spins 250 degrees per second around y and keeps the x and z rotation at zero.
            transform.rotation = Quaternion.Euler(new Vector3(0, transform.rotation.eulerAngles.y + (Time.deltaTime * 250), 0));
        }
    }

    void OnTriggerEnter(Collider col)
    {
        if (col.tag == "Player")
        {
            Collide();
        }
    }

    public void Collide()
    {
        Game.Instance.setCollectableCollided(PowerUpType, transform.position, gameObject);

        if (PowerUpType == ePowerUpType.pogo)
        {
            _animation.Play();
        }
        else
        {
            // Hidden at once, because Destroy completes only at the end of the frame.
            gameObject.SetActive(false);
            Destroy(gameObject);
        }
    }

    public void AnimarCofre()
    {
        _animation.Play();
    }

}
