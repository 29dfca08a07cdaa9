// Stand-in for the CameraFade script: with no renderer, it keeps the overlay colour it was
// told to fade to.
using UnityEngine;

public class CameraFade : MonoBehaviour
{
    public Color color = Color.clear;

    public void StartFade(Color newColor, float duration)
    {
        color = newColor;
        Debug.Log("CameraFade to " + newColor + " in " + duration + "s");
    }
}
