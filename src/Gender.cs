/// <summary>
/// A profile's gender, as a social platform reports it; UNKNOWN when it does not say.
/// </summary>
public enum Gender
{
	UNKNOWN,
	MALE,
	FEMALE
}
