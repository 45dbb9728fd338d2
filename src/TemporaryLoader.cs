using UnityEngine;

public class TemporaryLoader : MonoBehaviour
{
    public GameManager gameManager;
    // Start is called before the first frame update
    void Start()
    {
        // Looks up the GameManager by tag and overwrites any manager assigned in the inspector.
        gameManager = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();
    }

    public void LoadNextLevel()
    {
        // Does nothing when no GameManager is set.
        gameManager?.GoToNextLevel();
    }
}
