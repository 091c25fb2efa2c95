/*
 * Builds a row of page-indicator icons centered on the parent's origin, 40 units apart, and marks
 * one as active. Init clones IconPrefab once per page, destroying any earlier icons first. change
 * sets every icon to the passive sprite and then the chosen one to the active sprite, resizing
 * each sprite to its atlas size.
 */
using System.Collections.Generic;
using UnityEngine;

public class PagerFrame : MonoBehaviour
{
    /// <summary>
    /// Matches the icon count from Init, and Delete loops over exactly this many icons.
    /// </summary>
    private int kListLength;
    private int kIndex;
    private List<UISprite> mSpriteList;

    private const float BETWEEN_POS = 40.0f;

    public GameObject IconPrefab;
    public Transform ParentList;

    public int Index
    {
        get
        {
            return kIndex;
        }
    }

    void Awake() { }
    void Start() { }
    void Update() { }

    public void Delete()
    {
        if (mSpriteList != null)
        {
            for (int i = 0; i < kListLength; ++i)
            {
                Destroy(mSpriteList[i].gameObject);
            }
            mSpriteList = null;
        }
    }

    public void Init(Transform _parent, int _length)
    {
        kIndex = 0;

        if (mSpriteList != null)
        {
            Delete();
        }
        mSpriteList = new List<UISprite>();
        kListLength = _length;

        // For length 3 the start is -40, giving -40, 0, 40. For length 4 it is -80 + 20 = -60,
        // giving -60, -20, 20, 60.
        float _pos = (_length % 2 == 1) ? ((_length / 2) * BETWEEN_POS * -1.0f) : ((_length / 2) * BETWEEN_POS * -1.0f + (BETWEEN_POS / 2.0f));

        for (int i = 0; i < _length; ++i)
        {
            GameObject _icon = (GameObject)Instantiate(IconPrefab);
            // Each clone is activated explicitly because the prefab is hidden after the first
            // Init.
            _icon.SetActive(true);
            _icon.name = i.ToString();
            _icon.transform.parent = _parent;
            float _iconPos = _pos + (BETWEEN_POS * i);
            _icon.transform.localPosition = new Vector3(_iconPos, 0.0f, 0.0f);
            _icon.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            UISprite _iconSpr = _icon.GetComponent<UISprite>();
            mSpriteList.Add(_iconSpr);
        }
        IconPrefab.SetActive(false);
    }

    public void Init(int _length)
    {
        Init(ParentList, _length);
    }
    /// <summary>
    /// Init must run first. An out-of-range index logs a warning and keeps the current page.
    /// </summary>
    public void change(int _index)
    {
        if ((_index < 0) || (_index >= mSpriteList.Count))
        {
            Dorbetor.Log.w("[Warning] ArgumentOutOfRangeException - Index: " + _index);

            return;
        }

        kIndex = _index;

        for (int i = 0; i < mSpriteList.Count; ++i)
        {
            ChangeSprite(mSpriteList[i], "musical_passive");
        }
        ChangeSprite(mSpriteList[_index], "musical_active");
    }

    /// <summary>
    /// Width and height are copied from the atlas entry so each sprite name shows at its own size.
    /// </summary>
    private void ChangeSprite(UISprite _spr, string _name)
    {
        _spr.spriteName = _name;

        UISpriteData _atlas = _spr.GetAtlasSprite();
        _spr.width = _atlas.width;
        _spr.height = _atlas.height;
    }
}
