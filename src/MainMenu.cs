using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MainMenu : MonoBehaviour
{
    public GameManager levelManager;
    public GameObject nextLevelPanel;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// The panel is optional; the 0.75 s delay gives it time to show before loading.
    /// </summary>
    public void LoadNextLevel()
    {
        nextLevelPanel?.SetActive(true);
        StartCoroutine(LoadTheLevel());
    }

    IEnumerator LoadTheLevel()
    {
        yield return new WaitForSeconds(0.75f);
        levelManager.GoToNextLevel();
    }
}
