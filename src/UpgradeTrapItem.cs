/// <summary>
/// Named only by TrapShopController.OnTrapClickedDelegate, which nothing uses.
/// </summary>
public class UpgradeTrapItem {}
