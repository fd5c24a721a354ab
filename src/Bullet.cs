using UnityEngine;

/// <summary>
/// A fired bullet; remembers who fired it.
/// </summary>
public class Bullet : MonoBehaviour
{
    public Transform whoFires;

    public void SetWhoFires(Transform shooter)
    {
        whoFires = shooter;
    }
}
