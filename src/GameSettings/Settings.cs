/*
 * Holds the game's inspector-configured data: feature configs, all levels, menu categories, and
 * the difficulty table with the chosen index. Menus read the saved difficulty into difficulty.
 * getLevelsInCategory filters level by parent to build a category's level list in array order.
 */
using System.Collections.Generic;
using GameSettings.Menu;
using System;
using UnityEngine;


namespace GameSettings
{
    public class Settings : MonoBehaviour
    {
        public IAPConfig iapConfig;
        public AdsConfig adsConfig;
        public PuzzleConfig puzzleConfig;
        public MemoryGameConfig memoryGameConfig;

        public Level[] level;
        public MenuCategory[] menuCategories;

        public Difficulty[] difficulties;
        /// <summary>
        /// Index into difficulties; the menus load it from player prefs and save it back.
        /// </summary>
        public int difficulty;

        public Level[] getLevelsInCategory(MenuCategory category)
        {
            List<Level> levels = new List<Level>();
            foreach(Level l in level)
            {
                // Each level needs a non-null parent, because Equals is called on it.
                if(l.parent.Equals(category))
                {
                    levels.Add(l);
                }
            }
            return levels.ToArray();
        }
    }


    [Serializable]
    public class Difficulty
    {
        public string name;
        public int rows;
        public int columns;
        public PuzzleMaskConfig[] _puzzleMasks;


        public int memoryGameColumns;
        public int memoryGameCards;

    }

    [Serializable]
    public class PuzzleMaskConfig
    {
        public Material _mask;
        public float xOffset;
        public float yOffset;
        public float x;
        public float y;
    }

    [Serializable]
    public class PuzzleConfig
    {
        public float defaultPieceScale = 1f;
        public float touchedPieceScale = 1.5f;
    }

    [Serializable]
    public class MemoryGameConfig
    {
        public Sprite[] cardBacks;
        public Sprite[] cards;
    }

    [Serializable]
    public class IAPConfig
    {
        public bool enableIAP = false;

        /// <summary>
        /// Product id that MainMenu matches against store products to detect the remove-ads
        /// purchase.
        /// </summary>
        public string IAPRemoveAdsId;
    }


    [Serializable]
    public class AdsConfig
    {
        public bool enableAds = false;
    }

}
