using UnityEngine;

public class TemporaryLoader : MonoBehaviour
{
    public GameManager gameManager;
    // Start is called before the first frame update
    void Start()
    {
        // Looks up the GameManager by tag; with none tagged, the one assigned in the inspector stays.
        gameManager = GameObject.FindGameObjectWithTag("GameManager")?.GetComponent<GameManager>() ?? gameManager;
    }

    public void LoadNextLevel()
    {
        // Does nothing when no GameManager is set.
        gameManager?.GoToNextLevel();
    }
}
