using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Types a message into the Text on its object one letter at a time.
/// </summary>
public class TextTyper : MonoBehaviour
{
    public float letterDelay = 0.05f;

    public void StartTexting(string message)
    {
        StartCoroutine(TypeText(GetComponent<Text>(), message));
    }

    IEnumerator TypeText(Text target, string message)
    {
        target.text = "";
        foreach (char letter in message)
        {
            target.text += letter;
            yield return new WaitForSeconds(letterDelay);
        }
    }
}
