using UnityEngine;

/// <summary>
/// Look sensitivity, reloaded from the saved settings.
/// </summary>
public class MouseController : MonoBehaviour
{
    public float sensitivity = 1f;

    public void LoadSenSettings()
    {
        sensitivity = PlayerPrefs.GetFloat("Sensitivity", sensitivity);
    }
}
