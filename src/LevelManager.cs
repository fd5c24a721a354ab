using UnityEngine;

/// <summary>
/// Holds one level's objective and hands it to GameStateManager on Start; starts the enemies once
/// play begins and ends the level when they are all dead.
/// </summary>
public class LevelManager : MonoBehaviour
{
    public static LevelManager instance;

    public GameObject player;
    public GameObject cutScene2;

    [Header("Objective")]
    [Space(2)]
    public int levelCash;
    public bool useTime;
    public float seconds;
    public float minutes;
    public string levelObjective;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        GameStateManager.instance.SetLevelObjective(levelCash, useTime, seconds, minutes, levelObjective);
    }

    public void ActiveCutScence2()
    {
        cutScene2.SetActive(true);
    }

    public void CutSceneCompleted()
    {
        EnemyManager.instance.MyStart(player);
    }

    public void Endinglevel()
    {
        GameStateManager.instance.LevelCompleted();
    }
}
