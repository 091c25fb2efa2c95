/// <summary>
/// Returns the same deck object on every call, built once with a zero-filled twelve-slot array.
/// </summary>
public class NoHostTheatreDeckData : Singleton<NoHostTheatreDeckData>
{
	private TheatreDeckData DeckData = new TheatreDeckData(1001, 2001, 3001, 4001, new int[12]);

	public TheatreDeckData GetDeckData()
	{
		return DeckData;
	}
}
