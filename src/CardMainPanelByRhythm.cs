/*
 * Subclass of CardMainController whose Awake, Start and Update methods are all empty.
 */
using UnityEngine;

public class CardMainPanelByRhythm : CardMainController
{
    private void Awake()
    {
    }

    void Start()
    {
    }

    void Update()
    {
    }
}
