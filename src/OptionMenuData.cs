/// <summary>
/// Holds the option settings. InitData loads them from PlayerPrefs and from the push registration
/// state, and SaveData writes them back. Between the two calls the fields are edited. SaveData
/// compares them with the stored or registered state and registers, unregisters or reschedules
/// notifications only when a switch has changed.
/// </summary>
public class OptionMenuData : Singleton<OptionMenuData>
{
    public enum RhythmQuality
    {
        HIGH = 0,
        MIDDLE = 1,
        LOW = 2,
    }

    /// <summary>Index into swRhythmEffect; 2 is the effect display switch (tap effects), which the love number on a tap follows.</summary>
    public enum RhythmEffect
    {
        ALWAYS_LOVE = 2,
    }


    /// <summary>
    /// PlayerPrefs key for each swRhythmEffect slot, matched by index, so this array must stay as
    /// long as swRhythmEffect.
    /// </summary>
    private static readonly string[] swRhythmEffectKey = { "OptionRhythmEffect0", "OptionRhythmEffect1", "OptionRhythmEffect3" };



    public bool swPnoteByNotice;
    public bool swPnoteByApRecover;

    public int numRhythmTimingOffset;
    public bool[] swRhythmEffect = new bool[3];



    public RhythmQuality typeRhythmQuality
    {
        // Derived from slot 2 alone: on gives HIGH and off gives LOW, so MIDDLE is never returned
        // here.
        get { return swRhythmEffect[2] ? RhythmQuality.HIGH : RhythmQuality.LOW; }
    }


    public void InitData()
    {
        this.swPnoteByNotice = pNoteSupport.CheckPushStatus(pNoteSupport.STATUS.REGIST);
        this.swPnoteByApRecover = UnityEngine.PlayerPrefs.GetInt("OptionPnoteByApRecover", 1) == 1;

        for (int i = 0; i < this.swRhythmEffect.Length; ++i)
        {
            // Each effect switch, like the ApRecover switch, defaults to on when no key is saved;
            // the timing offset defaults to 0.
            this.swRhythmEffect[i] = UnityEngine.PlayerPrefs.GetInt(swRhythmEffectKey[i], 1) == 1;
        }

        this.numRhythmTimingOffset = UnityEngine.PlayerPrefs.GetInt("OptionRhythmTimingOffset", 0);
    }

    public void UpdateData()
    {
        this.swPnoteByNotice = pNoteSupport.CheckPushStatus(pNoteSupport.STATUS.REGIST);
    }

    public void SaveData()
    {
        // Compares against the live push registration rather than a saved value, so the token is
        // registered or unregistered only when the switch differs from it.
        if (this.swPnoteByNotice != pNoteSupport.CheckPushStatus(pNoteSupport.STATUS.REGIST))
        {
            if (this.swPnoteByNotice)
            {
                pNoteSupport.pNoteRegistDeviceToken();
            }
            else
            {
                pNoteSupport.pNoteUnRegistDeviceToken();
            }
        }
        if (this.swPnoteByApRecover != (UnityEngine.PlayerPrefs.GetInt("OptionPnoteByApRecover", 1) == 1))
        {
            // Turning the ApRecover switch on schedules a local message only while Sp is below
            // SpMax; turning it off clears the local settings.
            if (this.swPnoteByApRecover)
            {
                if (Singleton<UserStatus>.GetInstance().playerState.Sp < Singleton<UserStatus>.GetInstance().playerState.SpMax)
                {
                    pNoteSupport.localSetMessageTheatreAP(Singleton<UserStatus>.GetInstance().playerState.SpTime);
                }
            }
            else
            {
                pNoteSupport.localClearSetting();
            }
        }

        UnityEngine.PlayerPrefs.SetInt("OptionPnoteByApRecover", this.swPnoteByApRecover ? 1 : 0);

        for (int i = 0; i < this.swRhythmEffect.Length; ++i)
        {
            UnityEngine.PlayerPrefs.SetInt(swRhythmEffectKey[i], this.swRhythmEffect[i] ? 1 : 0);
        }
        UnityEngine.PlayerPrefs.SetInt("OptionRhythmTimingOffset", this.numRhythmTimingOffset);

        if (AdxSoundManager.GetInstance(false) != null)
        {
            AdxSoundManager.GetInstance().SaveVolume();
        }
    }

    /// <summary>
    /// Index 0 resets both groups, 1 only the notification switches and 2 only the effect switches;
    /// the timing offset is never reset here.
    /// </summary>
    public void SetByDefault(int index = 0)
    {
        if (index == 1 || index == 0)
        {
            this.swPnoteByNotice = true;
            this.swPnoteByApRecover = true;
        }
        if (index == 2 || index == 0)
        {
            for (int i = 0; i < this.swRhythmEffect.Length; ++i)
            {
                this.swRhythmEffect[i] = true;
            }
        }
    }

}
