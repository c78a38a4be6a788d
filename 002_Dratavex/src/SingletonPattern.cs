using UnityEngine;

/// <summary>
/// The first instance to wake is kept across scene loads. Any later copy destroys its own game
/// object.
/// </summary>
public class SingletonPattern : MonoBehaviour
{
    #region Singleton & Constructors
    // public with getter
    // private for internal use
    private static SingletonPattern instance;

    public int test;

    // We don't want any instances of our class created via the new constructor other than this one, so our constructor is private
    private SingletonPattern() 
    {
        //Here you might want to set some default values or something.. but, maybe not!
    }

    /// <summary>
    /// Callers get the instance kept by Awake, or null when none exists in the loaded scenes.
    /// </summary>
    public static SingletonPattern Instance
    {
        get 
        { 
            if (instance == null)
            { 
                // This finds one in the scene when called before any Awake has set the field.
                instance = FindObjectOfType<SingletonPattern>();
            }
            return instance;
        }
    }
    #endregion

    #region Unity stuff

    // Called after constructors but before Start, and the only usage is for singletons
    void Awake()
    {
        // If we haven't already got an instance of this...
        if (instance == null)
            // Assign this class to the instance variable
            instance = this;

        // Secondary test, if this is for some reason the existing instance...
        if (instance == this)
            // Destroy old one during scene transitions, but tranfer this one
            DontDestroyOnLoad(gameObject);
        else
            // Destroy any newly created instances
            Destroy(gameObject);
    }

    // Start is called before the first frame update
    void Start()
    {
        // Cool!
        test++;
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    #endregion
}
