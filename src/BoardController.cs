using UnityEngine;

public class BoardController : MonoBehaviour
{
    [SerializeField]
    public eBoardType BoardType;

    [SerializeField]
    public Texture Texture;

    [SerializeField]
    private Material material;

    // Use this for initialization
    void Start()
    {
        // Changes the shared material asset, so every renderer that uses this material shows this
        // texture.
        material.mainTexture = Texture;
    }

    // Update is called once per frame
    void Update()
    {

    }
}
