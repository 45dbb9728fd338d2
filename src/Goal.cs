using UnityEngine;
public class Goal : MonoBehaviour
{
    public string playerName;

    private Player player;
    private GameController gc;
    
    void Awake()
    {
        // The goal finds its player by exact GameObject name, so that name must be unique in the
        // scene.
        player = GameObject.Find(playerName).GetComponent<Player>();
        gc = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
    }

    private void OnTriggerEnter(Collider other)
    {
        //check if matching player, then message player script
        if (other.gameObject.name == playerName)
        {
            player.reachedGoal = true;
            gc.CheckIfPlayerWon();
        }
    }
    private void OnTriggerExit(Collider other)
    {
        //check if matching player, then message player script
        if (other.gameObject.name == playerName)
        {
            player.reachedGoal = false;
            gc.CheckIfPlayerWon();
        }
    }
}
