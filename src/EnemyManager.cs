/*
 * Tracks a level's enemies through one static instance. It starts every listed enemy when the game
 * begins, counts deaths reported by each EnemyAI, and tells LevelManager to end the level once
 * that count reaches the array length. It also passes player death on to each enemy.
 */
using UnityEngine;

public class EnemyManager : MonoBehaviour
{
    public static EnemyManager instance;
    public GameObject player;

    public bool gameStarted = false;
    public GameObject[] enemies;
    int enemyCounter;
    bool levelEnded;
    private void Awake()
    {
        // Set in Awake so that EnemyAI can reach it from MyStart.
        instance = this;
    }

    public void MyStart(GameObject p)
    {
        gameStarted = true;
        player = p;
        for (int i = 0; i < enemies.Length; i++)
        {
            enemies[i].GetComponent<EnemyAI>().MyStart();
        }
    }
    // Update is called once per frame
    void Update()
    {
        // With an empty enemies array, this is true on the first frame, so the level ends at once.
        if(enemyCounter >= enemies.Length && levelEnded == false)
        {
            // levelEnded makes Endinglevel run only once.
            levelEnded = true;
            LevelManager.instance.Endinglevel();
        }
    }

    public void EnemyDead()
    {
        enemyCounter++;
    }

    public void PlayerIsDead()
    {
        for(int i = 0; i < enemies.Length; i ++)
        {
            // Skips destroyed entries. Deactivated enemies still receive PlayerDead.
            if(enemies[i] != null)
            {
                enemies[i].GetComponent<EnemyAI>().PlayerDead();
            }          
        }
    }
}
