using UnityEngine;

public class SurpriseController : MonoBehaviour
{
    [SerializeField]
    private eSurpriseType _surpriseType;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Spins at 360 degrees per second, one turn each second.
        this.transform.Rotate(Vector3.up * Time.deltaTime * 360f);
    }

    public eSurpriseType SurpriseType
    {
        get
        {
            return _surpriseType;
        }
        set
        {
            _surpriseType = value;
        }
    }
}
