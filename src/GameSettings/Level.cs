/*
 * Data for one level: parent groups it into a menu category, and mode picks its game scene.
 */
using UnityEngine;
using GameSettings.Menu;

namespace GameSettings
{
    public class Level : MonoBehaviour
    {
        public Sprite image;
        public AudioClip voice;
        public MenuCategory parent;
        public GameMode mode;
        public bool playAgainOnNext = false;
    }
}
