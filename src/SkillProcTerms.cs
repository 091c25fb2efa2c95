/// <summary>
/// Proc term: a SkillProcType condition paired with its integer value.
/// </summary>
public class SkillProcTerms
{
	public SkillProcType type;

	public int value;
}
