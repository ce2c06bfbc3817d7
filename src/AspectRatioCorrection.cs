/*
 * Resizes the window at start so its height is the width times 2.1111112, rounded, windowed.
 */
using UnityEngine;

public class AspectRatioCorrection : MonoBehaviour
{
    void Start()
    {
        Screen.SetResolution(Screen.width, Mathf.RoundToInt(Screen.width * 2.1111112f), false);
    }
}
