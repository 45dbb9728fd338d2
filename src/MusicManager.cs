using UnityEngine;

public class MusicManager : MonoBehaviour
{

    /// <summary>
    /// Keeps the music object alive across scene loads so playback does not restart.
    /// </summary>
    void Start() => DontDestroyOnLoad(gameObject);

    // Update is called once per frame
    void Update()
    {
        
    }
}
