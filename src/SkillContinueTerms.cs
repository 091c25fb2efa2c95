/// <summary>
/// Continue term: a SkillContinueType paired with its integer value.
/// </summary>
public class SkillContinueTerms
{
	public SkillContinueType type;

	public int value;
}
