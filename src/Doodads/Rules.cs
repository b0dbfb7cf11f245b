namespace Doodads {
	
	/// <summary>
	/// The kinds of rule DoodadRule.CreateRule makes.
	/// </summary>
	public enum Rules {
		MultiRule,
		SizeRule,
		KnobRule,
		SideRule,
		NotRule,
		GroupageRule,
		MaxSizeRule,
		ORRule,
		WholeGroupRule
	}
}
