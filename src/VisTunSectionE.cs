/// <summary>
/// Seven sections with None at 0, where Paint is 6 here but 0 in VTUI_Section.
/// </summary>
public enum VisTunSectionE
{
    None,
    BodyKits,
    Spoilers,
    Neon,
    Disks,
    Suspension,
    Paint
}
