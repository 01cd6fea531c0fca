/// <summary>
/// Contract for 2D GUI rendering together with an integer layer value.
/// </summary>
public interface KGFIGui2D
{
	void RenderGUI();
	int GetLayer();
}
