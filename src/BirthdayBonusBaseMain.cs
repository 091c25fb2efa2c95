using UnityEngine;

/// <summary>
/// Birthday login bonus base; LoginBonusBaseMain shows and hides it and fills its icons.
/// </summary>
public class BirthdayBonusBaseMain : MonoBehaviour
{
}
