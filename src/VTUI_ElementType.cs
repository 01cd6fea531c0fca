/// <summary>
/// Two UI element kinds, with Switcher at 0 and ColorPicker at 1.
/// </summary>
public enum VTUI_ElementType {
    Switcher,
    ColorPicker
}
