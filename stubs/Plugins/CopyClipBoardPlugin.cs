// Stand-in for the clipboard plug-in: an in-memory clipboard.
public static class CopyClipBoardPlugin
{
	public static string ClipBoard { get; private set; }

	public static void SetClipBoard(string text) { ClipBoard = text; }
}
