using UnityEngine;

/// <summary>
/// Marks the race HUD's touch buttons (UIWrapController's brake and turn fields).
/// </summary>
public class UIButton : MonoBehaviour
{
}
