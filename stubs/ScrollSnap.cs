// Stand-in for ScrollSnap, a control of the outside Unity UI Extensions library that no registry
// serves: a small replacement written from the main menu's calls. It keeps the current page and
// tells its listeners when the page changes; the host delivers the player's swipe as ChangePage.
namespace UnityEngine.UI.Extensions
{
    public class ScrollSnap : Behaviour
    {
        public delegate void PageSnapChange(int page);

        public event PageSnapChange onPageChange;

        public int CurrentPage { get; private set; }

        public void ChangePage(int page)
        {
            if (page != CurrentPage)
            {
                CurrentPage = page;
                onPageChange?.Invoke(page);
            }
        }

        public void ResetPage() => ChangePage(0);
    }
}
