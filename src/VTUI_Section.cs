/// <summary>
/// Six sections starting at Paint 0, ordered unlike VisTunSectionE, which starts with None.
/// </summary>
public enum VTUI_Section
{
    Paint,
    Bodykit,
    Disks,
    Spoilers,
    Neon,
    Suspension
}
