using UnityEngine;

/// <summary>
/// Holds a settings reference but does nothing with it.
/// </summary>
public class LevelManager : MonoBehaviour
{
    [SerializeField]
    private GameSettings.Settings _gameSettings;

    void Awake()
    {
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
	void Update()
	{
		
	}
}
