/// <summary>
/// Keys of the achievement counters. The callers put them together into a key path, e.g.
/// trapKills + spikedFloor + goblins, and each path has its own counter.
/// </summary>
public static class AProperties {
	public const string killStreak = "killStreak";
	public const string intoTheAbyss = "intoTheAbyss";
	public const string enemyDeaths = "enemyDeaths";
	public const string trapKills = "trapKills";
	public const string trapAction = "trapAction";
	public const string trapUsage = "trapUsage";
	public const string onlyOneTrapType = "onlyOneTrapType";
	public const string trapUpgrade = "trapUpgrade";
	public const string skillPoints = "skillPoints";
	public const string warriorCharge = "warriorCharge";
	public const string enemyStun = "enemyStun";
	public const string warriorFrenzy = "warriorFrenzy";
	public const string frenzyKills = "frenzyKills";
	public const string goblins = "goblins";
	public const string cyclops = "cyclops";
	public const string geminiHouse = "geminiHouse";

	// Traps, also used as TrapBehaviour.trapType
	public const string dartWall = "dartWall";
	public const string bigBertha = "bigBertha";
	public const string buzzsaw = "buzzsaw";
	public const string tornado = "tornado";
	public const string goblinGrinder = "goblinGrinder";
	public const string lightPortal = "lightPortal";
	public const string spikedFloor = "spikedFloor";
	public const string bearTrap = "bearTrap";
	public const string springFloor = "springFloor";
	public const string gummyFloor = "gummyFloor";
	public const string decoyDummy = "decoyDummy";
	public const string returnVortex = "returnVortex";
}
