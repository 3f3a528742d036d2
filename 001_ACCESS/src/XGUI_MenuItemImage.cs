using System;
using UnityEngine;

/// <summary>
/// описание картинок для меню
/// </summary>
public class XGUI_MenuItemImage : MonoBehaviour
{
    /// <summary>
    /// Each keyWord is matched exactly against a building's NameEng.
    /// </summary>
    public ImageHolder[] images;

    [System.Serializable]
    public class ImageHolder
    {
        public string keyWord;
        public Texture image;
    }
}
