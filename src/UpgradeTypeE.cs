/// <summary>
/// The six upgradable parts, in the order of UpgradesLevels, the "UpgNames" row, the
/// "UpgradeIcons/1..6" sprites and BalanceDB.UpgradesK.
/// </summary>
public enum UpgradeTypeE
{
	Engine,
	Turbo,
	Exhaust,
	Transmission,
	Nitro,
	Tyres
}
