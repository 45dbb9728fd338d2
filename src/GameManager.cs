/*
 * Steps through scenes in build order. GoToNextLevel sets the transition label, fires the
 * animator's GoToNextLevel trigger and, one second later, loads the next build index; on the last
 * scene it shows a closing message and loads nothing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
    public int currentBuildIndex;
    public Text nextLevelText;
    public Animator levelTransitionAnimator;

    // Start is called before the first frame update
    void Start()
    {
        currentBuildIndex = SceneManager.GetActiveScene().buildIndex;
    }

    public void GoToNextLevel()
    {
        if (currentBuildIndex + 1 < SceneManager.sceneCountInBuildSettings)
        {
            // The label is plain concatenation, so index 3 gives "level 03" and index 12 gives
            // "level 012".
            nextLevelText.text = "level 0" + (currentBuildIndex + 1);
            levelTransitionAnimator.SetTrigger("GoToNextLevel");
            // The index moves on before the wait, so a second call during that second advances
            // another level.
            currentBuildIndex++;
            StartCoroutine(LoadLevelAtIndex(currentBuildIndex));
        }
        else
        {
            nextLevelText.text = "and you're done!!";
            levelTransitionAnimator.SetTrigger("GoToNextLevel");
        }
    }

    IEnumerator LoadLevelAtIndex(int index)
    {
        yield return new WaitForSeconds(1.0f);
        SceneManager.LoadScene(index);
    }
}
