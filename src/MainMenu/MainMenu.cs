/*
 * Drives the main menu carousel of categories and levels, plus its side buttons. Start wires the
 * settings, up and page-change handlers, and checks in-app purchases to decide whether the
 * remove-ads button shows, then builds the list. refreshLevels and refreshPagination both take
 * their item count from Globals.g_selectedMenuCategory. OnListItemClick maps a clicked item's
 * stored index back to a category or level, sets Globals.currentLevel and loads the scene for that
 * level's mode.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.SceneManagement;
using UnityEngine.Purchasing;
using UnityEngine.Events;
using UnityEngine.UI.Extensions;


namespace MainMenu
{
    /// <summary>
    /// Carousel menu with two levels. With no category selected it lists the menu categories. With
    /// one selected it lists that category's levels. The selection is static, so returning to this
    /// scene reopens the last category whose levels were listed.
    /// </summary>
    public class MainMenu : MonoBehaviour
    {

        public ScrollSnap _scrollSnap;

        [SerializeField]
        private GameSettings.Settings _gameSettings = null;

        public GameObject m_LevelsList;
        public GameObject m_ListItemPrefab;

        public Button m_UpButton;

        public GameObject m_RemoveAdsButton;
        public GameObject m_SettingsButton;

        [Tooltip("The gameobject that contains toggles which suggest pagination. (optional)")]
        public GameObject m_Pagination;
        public GameObject m_PaginationTogglePrefab;

        /// <summary>
        /// Items visible at once; used only to work out how many pagination toggles to create.
        /// </summary>
        public int m_ItemsPerPage;
        public Category[] m_Categories;

        private void Awake()
        {
            // Runs before Start, so the difficulty index from player prefs (default 0) is in place
            // before any level can be launched.
            _gameSettings.difficulty = PlayerPrefs.GetInt(Globals.PREFS_KEY_USER_DIFFICULTY, 0);
        }


        void Start()
        {
            //set remove ad button inactive
            m_RemoveAdsButton.SetActive(false);

            //register click listeners
            m_SettingsButton.GetComponent<HoldToActivateButton>().OnActivateEvent += OnSettingsClick;

            //iap
            checkInAppProducts();

            _scrollSnap.onPageChange += OnPageChanged;
            m_UpButton.onClick.AddListener(() => { OnUpButtonClick(); });
            
            refreshLevels();
        }

        void checkInAppProducts()
        {

            // With IAP disabled, the remove-ads button stays hidden from Start and no purchase
            // events are subscribed.
            if (!_gameSettings.iapConfig.enableIAP)
            {
                return;
            }

            IAPManager.OnPurchaseSuccessEvent += OnPurchaseSuccess; 

            //check if user purchased remove ads option
            if (IAPManager.Instance.StoreController != null)
            {
                // The store is already initialized, so show remove-ads only if the product has no
                // receipt.
                bool premiumUser = isPremiumUser();
                m_RemoveAdsButton.SetActive(!premiumUser);
            }
            else
            {
                // Otherwise the check waits until the store reports that it has initialized.
                IAPManager.Instance.AddStoreInitializedListener(OnStoreInitialized);    
            }
        }

        #region In app Event
        public void OnStoreInitialized()
        {
            if (!_gameSettings.iapConfig.enableIAP)
            {
                return;
            }

            Debug.Log("Receive initialized event.");
            bool premiumUser = isPremiumUser();
            m_RemoveAdsButton.SetActive(!premiumUser);

            Debug.Log("User is premium: " + premiumUser);
        }

        public void OnPurchaseSuccess(PurchaseEventArgs e)
        {
            Debug.Log("Success " + e.purchasedProduct.definition.id);
            // Any successful purchase hides the button; the product id is only logged.
            m_RemoveAdsButton.SetActive(false);
        }
        #endregion

        /// <summary>
        /// Rebuilds the carousel. With no selected category it shows one item per menu category;
        /// otherwise it shows one item per level in that category, in getLevelsInCategory order.
        /// Each item stores its position in ListItemData so OnListItemClick can find it again.
        /// </summary>
        void refreshLevels()
        {
            //remove all items first
            foreach (Transform child in m_LevelsList.transform)
            {
                Destroy(child.gameObject);
            }

            int count = _gameSettings.menuCategories.Length;

            // Fetched even with no selection; in that case count stays at the category total and
            // this array is not read.
            GameSettings.Level[] currentCategoryLevels = _gameSettings.getLevelsInCategory(Globals.g_selectedMenuCategory);

            if (null != Globals.g_selectedMenuCategory)
            {
                count = currentCategoryLevels.Length;
            }

            //add items to carousel
            for (int i = 0; i < count; i++)
            {
                Sprite itemSprite;

                if (null == Globals.g_selectedMenuCategory)
                {
                    itemSprite = _gameSettings.menuCategories[i].image;
                }
                else
                {
                    itemSprite = currentCategoryLevels[i].image;
                }

                GameObject listItem = Instantiate(m_ListItemPrefab);
                listItem.name = "Item" + i;
                ListItemData listItemData = listItem.AddComponent<ListItemData>();
                // This index is the only link between the item and its data, so click handling
                // relies on the list order staying the same.
                listItemData.index = i;

                // The prefab's first child must carry the Image that shows the thumbnail.
                Image thumbnailImage = listItem.transform.GetChild(0).GetComponent<Image>();
                thumbnailImage.sprite = itemSprite;

                Button itemButton = listItem.GetComponent<Button>();
                // The lambda captures this iteration's listItem, so each button reports its own
                // item.
                itemButton.onClick.AddListener(() => { OnListItemClick(listItem); });

                listItem.transform.SetParent(m_LevelsList.transform, false);
            }

            refreshPagination();
        }

        /// <summary>
        /// Creates one toggle per scroll position, spaced 50 units apart and centred around the
        /// container's local x.
        /// </summary>
        void refreshPagination()
        {
            // Pagination is optional, so a missing container logs an error and this step is
            // skipped.
            if (null == m_Pagination)
            {
                Debug.LogError("Pagination object not assigned.", this);
                return;
            }
            //remove all items first
            foreach (Transform child in m_Pagination.transform)
            {
                Destroy(child.gameObject);
            }

            int count = _gameSettings.menuCategories.Length;

            GameSettings.Level[] currentCategoryLevels = _gameSettings.getLevelsInCategory(Globals.g_selectedMenuCategory);
            if (null != Globals.g_selectedMenuCategory)
            {
                count = currentCategoryLevels.Length;
            }

            // Pages are scroll positions, one for each possible first visible item: 5 items with 3
            // per page give 5 - 3 + 1 = 3 pages, and fewer items than a page still give 1.
            int pageCount = Mathf.Max(count - m_ItemsPerPage + 1, 1);

            //if we have less than 2, hide the pagination
            if (pageCount < 2)
            {
                return;
            }

            float pos = m_Pagination.transform.localPosition.x;
            float offset = 50;
            float leftOffset = offset * (pageCount - 1);

            // With 3 pages the spread is 50 * 2 = 100, so toggles land at pos - 50, pos and pos +
            // 50.
            float start = pos - leftOffset /2;
            //add toggle items
            for (int i = 0; i < pageCount; i++)
            { 
                GameObject paginationToggle = Instantiate(m_PaginationTogglePrefab);
                paginationToggle.name = "PaginationToggle" + i;
                paginationToggle.transform.SetParent(m_Pagination.transform);
                paginationToggle.transform.localPosition = new Vector2(start +  i * offset, 0);

            }
        }


        /// <summary>
        /// Handles a carousel click in two steps. In the category list, a category without
        /// launchLevel becomes selected and the list switches to its levels, while a category with
        /// launchLevel falls through and is launched directly. Inside a category, the item index
        /// picks the level from that category's list.
        /// </summary>
        void OnListItemClick(GameObject source)
        {
            AudioManager.PlayOneShot(GameSound.Pick);

            ListItemData listItemData = source.GetComponent<ListItemData>();
            int i = listItemData.index;

            //set selected as category
            if (null == Globals.g_selectedMenuCategory)
            {
                Globals.g_selectedMenuCategory = _gameSettings.menuCategories[i];

                // Only categories with no launchLevel open a level list; the rest go straight to
                // play.
                if (null == Globals.g_selectedMenuCategory.launchLevel)
                {
                    refreshLevels();
                    
                    return;
                }
            }

            GameSettings.Level level;
            int index;
            if (null == Globals.g_selectedMenuCategory.launchLevel)
            {
                GameSettings.Level[] currentCategoryLevels = _gameSettings.getLevelsInCategory(Globals.g_selectedMenuCategory);
                // This is the same order refreshLevels used, so index i matches the clicked item.
                level = currentCategoryLevels[i];
                index = Array.IndexOf(_gameSettings.level, level);
            }
            else
            {
                
                level = Globals.g_selectedMenuCategory.launchLevel;
                index = Array.IndexOf(_gameSettings.level, Globals.g_selectedMenuCategory.launchLevel);
                // Cleared so that returning to this scene shows the category list rather than this
                // launch-only category.
                Globals.g_selectedMenuCategory = null;
                
            }

            // IndexOf returns -1 for a level that is not in the settings array; currentLevel then
            // keeps its old value.
            if(index >= 0 && index < _gameSettings.level.Length)
            {
                //set it
                Globals.currentLevel = index;
            }

            

            // Jigsaw levels use the GamePlay scene; every other mode loads MemoryGame.
            if (level.mode == GameSettings.GameMode.JigsawPuzzle)
            {
                SceneManager.LoadScene("GamePlay");
            }
            else
            {
                SceneManager.LoadScene("MemoryGame");
            }

        }

        void OnUpButtonClick()
        {

            AudioManager.PlayOneShot(GameSound.Pick);


            // In the category list, Up leaves the menu; inside a category it returns to the
            // category list and scrolls back to the first page.
            if (null == Globals.g_selectedMenuCategory)
            {
                //we are in the main screen..
                SceneManager.LoadScene("IntroScreen");
            }
            else
            {
                Globals.g_selectedMenuCategory = null;
                refreshLevels();

                _scrollSnap.ResetPage();
            }
            
        }


        /// <summary>
        /// On Android the back button, reported as Escape, quits the app from the menu.
        /// </summary>
        private void Update()
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                if (Input.GetKeyDown(KeyCode.Escape))
                {
                    Application.Quit();
                }
            }
        }


        private void OnPageChanged(int page)
        {
            if (m_Pagination)
            {
                for (int i = 0; i < m_Pagination.transform.childCount; i++)
                {
                    var toggle = m_Pagination.transform.GetChild(i).GetComponent<Toggle>();
                    // Turns on only the toggle whose child index matches the page and turns the
                    // others off.
                    toggle.isOn = page == i;
                }
            }
        }

        /// <summary>
        /// Returns true when the configured remove-ads product has a receipt, and false when there
        /// is no store controller. Every product is scanned and logged, and a match sets the flag
        /// without stopping the loop.
        /// </summary>
        bool isPremiumUser()
        {
            IStoreController controller = IAPManager.Instance.StoreController;

            if (null == controller)
            {
                return false;
            }

            bool isPremiumUser = false;
            for (int i = 0; i < controller.products.all.Length; i++)
            {
                Product p = controller.products.all[i];
                if (p.availableToPurchase)
                {
                    Debug.Log(p.definition.id + " available to purchase");
                }

                // Exact, case-sensitive id comparison; IAPRemoveAdsId must be set when IAP is
                // enabled, because Equals is called on it.
                if (_gameSettings.iapConfig.IAPRemoveAdsId.Equals(p.definition.id))
                {

                    //get receipt to check if user bought this product..
                    if (p.hasReceipt)
                    {
                        Debug.Log(p.definition.id + " owned.");
                        isPremiumUser = true;
                    }
                    
                }
            }

            return isPremiumUser;

        }


        public void OnSettingsClick(GameObject source)
        {
            SceneManager.LoadScene("Settings");
        }

        void OnDestroy()
        {
            IAPManager.OnPurchaseSuccessEvent -= OnPurchaseSuccess;
            IAPManager.OnStoreInitializedEvent -= OnStoreInitialized;
        }


        #region UI Helpers
        void showUpButton()
        {
            m_UpButton.gameObject.SetActive(true);
        }

        void hideUpButton()
        {
            m_UpButton.gameObject.SetActive(false);
        }
        #endregion

    }
}
