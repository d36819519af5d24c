/*
 * Carousel data types; ListItemData stores an item's list position so clicks map back to
 * categories or levels.
 */
using UnityEngine;
using GameSettings;
using GameSettings.Menu;
using System;

namespace MainMenu
{
    [Serializable]
    public class Category
    {
        public Sprite image;
        public GameMode mode;
        public Level[] levels;
    }

    public class ListItemData : MonoBehaviour
    {

        public int index;


    }
}
