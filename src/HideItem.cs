/*
 * Deactivates its own GameObject when Hide is called.
 */
using UnityEngine;

public class HideItem : MonoBehaviour
{
    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
