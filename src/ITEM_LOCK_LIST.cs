/// <summary>
/// Values of CardData.isLock (0: none, 1: locked) as CardThumbnail reads them.
/// </summary>
public enum ITEM_LOCK_LIST
{
	ITEM_LOCK_ON = 1,
}
