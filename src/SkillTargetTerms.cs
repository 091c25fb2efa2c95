/// <summary>
/// Target term: a SkillTargetType paired with its integer value.
/// </summary>
public class SkillTargetTerms
{
	public SkillTargetType type;

	public int value;
}
