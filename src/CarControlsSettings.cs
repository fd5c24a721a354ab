/*
 * Button handlers for picking a steering, tilt or on-screen button control scheme; each handler
 * only plays the click sound from buttonAudioSource, and OnEnable does nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class CarControlsSettings : MonoBehaviour {

    public Image steerImg, tiltImg, buttonsImg;
    public Sprite steerHighlightedSprite, tiltHighlightedSprite, buttonsHighlightedSprite;

    public AudioSource buttonAudioSource;

    void OnEnable()
    {
    }

    public void SteeringControls()
    {
        buttonAudioSource.Play();
    }

    public void TiltControl()
    {
        buttonAudioSource.Play();
    }

    public void ButtonsControls()
    {
        buttonAudioSource.Play();
    }

}
