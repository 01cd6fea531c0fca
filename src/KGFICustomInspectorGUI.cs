/// <summary>
/// Contract for drawing inspector GUI for an object, with a flag for prefabs.
/// </summary>
public interface KGFICustomInspectorGUI
{
	void DrawInspectorGUI(object theObject, bool theIsPrefab);
}
