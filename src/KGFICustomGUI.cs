/// <summary>
/// Contract for a GUI element that supplies its name, header, icon and render call.
/// </summary>
public interface KGFICustomGUI
{
	string GetName();
	string GetHeaderName();
	UnityEngine.Texture2D GetIcon();
	void Render();
}
