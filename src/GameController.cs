/*
 * Keeps one player active at a time, chosen by keys 1 to 4 or by Player calling ThereCanBeOnlyOne
 * on click. Choosing a player also ticks its toggle and makes the Cinemachine camera follow it.
 * Goal triggers call CheckIfPlayerWon. Once every player has reachedGoal set, it sets the shared
 * static Player.playerWon flag and, after a short wait, asks GameManager for the next level.
 * players and playerToggles are matched by index.
 */
using System.Collections;
using System.Collections.Generic;
using Cinemachine;
using UnityEngine;
using UnityEngine.UI;

public class GameController : MonoBehaviour
{
    public List<Player> players = new List<Player>();
    public List<Toggle> playerToggles = new List<Toggle>();

    public bool playerWon = false;

    public CinemachineVirtualCamera virtualCamera;
    public GameManager gameManager;

    // Start is called before the first frame update
    void Start()
    {
        for (int i = 0; i < players.Count; i++)
        {
            // Each player's list position becomes its PlayerIndex, which Player passes back to
            // ThereCanBeOnlyOne when clicked.
            players[i].PlayerIndex = i;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Alpha1))
        {
            SelectPlayer(0);
        }
        else if (Input.GetKeyDown(KeyCode.Alpha2))
        {
            SelectPlayer(1);
        }

        else if (Input.GetKeyDown(KeyCode.Alpha3))
        {
            SelectPlayer(2);
        }

        else if (Input.GetKeyDown(KeyCode.Alpha4))
        {
            SelectPlayer(3);
        }
    }

    public void CheckIfPlayerWon()
    {
        // With an empty players list the loop is skipped and the result counts as a win.
        foreach (Player _player in players)
        {
            if (!_player.reachedGoal)
            {
                Player.playerWon = false;
                return;
            }
        }
        Player.playerWon = true;
        if (Player.playerWon)
        {
            Debug.Log("Player Won");
            // load next level

            StartCoroutine(GoToNextLevel());
        }
    }

    public void ThereCanBeOnlyOne(int index)
    {
        // With zero or one player nothing here runs, so no toggle or camera follow is set;
        // playerToggles must be at least as long as players.
        if (players.Count > 1)
        {
            for (int i = 0; i < players.Count; i++)
            {
                if (i == index)
                {
                    playerToggles[i].isOn = true;
                    virtualCamera.Follow = players[i].transform;
                }
                else
                {
                    // Only the other players lose canMove; the chosen player's canMove is set true
                    // by the callers, not here.
                    players[i].canMove = false;
                    playerToggles[i].isOn = false;
                }
            }
        }
    }

    private void SelectPlayer(int index)
    {
        // A key with no matching player does nothing, e.g. pressing 4 with three players.
        if (index < players.Count)
        {
            players[index].canMove = true;
            ThereCanBeOnlyOne(index);
        }
    }

    IEnumerator GoToNextLevel()
    {
        yield return new WaitForSeconds(0.35f);
        gameManager.GoToNextLevel();
    }
}
