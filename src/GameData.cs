using UnityEngine;

/// <summary>
/// Kept across scene loads on the object tagged "Game Data": the chosen variant (0 block, 1 draw,
/// 2 all fives) and the music and vibration settings.
/// </summary>
public class GameData : MonoBehaviour
{
    public int gameType;
    public bool musicOn;
    public bool vibrationsOn;
}
