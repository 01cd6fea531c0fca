/// <summary>
/// Nine return-origin values, with None at zero, so unset fields read as None.
/// </summary>
public enum ReturnFrom
{
	None,
	EnterVisTun,
	Upgrade,
	Girls,
	GraphicSettings,
	ControlSettings,
	Shop,
	Lootbox,
	VisTunScreen
}
