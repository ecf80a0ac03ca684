/*
 * Keeps one Main object alive across scene loads, and later copies destroy themselves. When Reset
 * is ticked, Start wipes all saved data and quits the application.
 */
using UnityEngine;


public class Main : MonoBehaviour {

    [SerializeField]
    bool Reset = false;

	// ------------------------------------------------------------------------    
	#region MONO_BEHAUIOUR_FUNCTIONS
    private static Main s_instance = null;

    void Awake()
	{   
        if(s_instance == null)
        {
            s_instance = this;
            // Only the first instance reaches this and survives scene loads.
            DontDestroyOnLoad(gameObject);
            Initialize();
        }
        else
        {
            Destroy(gameObject);
        }
	}

    void OnDestroy()
    {
        if (s_instance == this)
        {
            s_instance = null;
        }
    }

    private void Initialize()
    { 
    }

	// Use this for initialization
	void Start () 
    {
        if (Reset)
        {            
            Configuration.Instance.resetGame();
            Application.Quit();
        }
	}
    
    // Update is called once per frame
    void Update () 
    {
	}
	#endregion

	// ------------------------------------------------------------------------
	#region REGIONES
	#endregion	
} 
