using UnityEngine;

namespace GameSettings.Menu
{
    public class MenuCategory : MonoBehaviour
    {
        //this items should be displayed in the main menu => see MainMenu class
        public Sprite image;
        public string title;
        //-- end of items to be displayed

        //associated Level..
        public Level launchLevel;
    }
}
