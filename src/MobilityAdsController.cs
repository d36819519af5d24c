/*
 * Drives a "more games" slideshow. Clicking the more-games panel opens it on the current ad, next
 * and previous buttons step through m_adsList with wrap-around, and the store button opens the
 * current game's link for the running platform. The index persists while the panel is closed, so
 * reopening it shows the last viewed ad.
 */
using UnityEngine;
using UnityEngine.UI;


public class MobilityAdsController : MonoBehaviour
{
    public GameObject   m_slideShowPanel;
    public GameObject   m_moreGamesPanel;
    public Button       m_closeSlideShowButton;
    public Image        m_currentAdImage;
    public Text         m_currentAdTitle;
    private int         m_currentAdIndex;
    public Button       m_nextAd;
    public Button       m_prevAd;
    public Button       m_openStorePage;
    public GameAd[]     m_adsList;

    void Start()
    {
        m_currentAdIndex = 0;
        // The panel starts hidden; refreshCurrentAd runs only when showing, so the ad list is not
        // read until then.
        showSlideShowPanel(false);
        Button btnMoreGames = m_moreGamesPanel.GetComponent<Button>();
        btnMoreGames.onClick.AddListener(() => {onMoreGamesClicked();});
        m_closeSlideShowButton.onClick.AddListener(() => {showSlideShowPanel(false);});
        m_nextAd.onClick.AddListener(() => {onNextAdClicked();});
        m_prevAd.onClick.AddListener(() => {onPrevAdClicked();});
        m_openStorePage.onClick.AddListener(() => {onOpenStorePageClicked();});
    }

    private void onMoreGamesClicked(){
        showSlideShowPanel(true);
    }

    private void showSlideShowPanel(bool show){
        m_slideShowPanel.SetActive(show);
        if(show){
            refreshCurrentAd();
        }
    }

    private void onNextAdClicked(){
        m_currentAdIndex++;
        // With 3 ads, index 2 wraps to 0 here, and onPrevAdClicked wraps 0 back to 2.
        if(m_currentAdIndex>=m_adsList.Length){
            m_currentAdIndex = 0;
        }
        refreshCurrentAd();
    }

    private void onPrevAdClicked(){
        m_currentAdIndex--;
        if(m_currentAdIndex<0){
            m_currentAdIndex=m_adsList.Length-1;
        }
        refreshCurrentAd();
    }

    private void refreshCurrentAd(){
        m_currentAdImage.sprite = m_adsList[m_currentAdIndex].image;
        m_currentAdTitle.text = m_adsList[m_currentAdIndex].gameTitle;
    }

    private void onOpenStorePageClicked(){

        GameAd currentAd = m_adsList[m_currentAdIndex];


        // The Google Play link is the default for any platform other than Android and iPhone.
        string url = currentAd.googlePlayLink;
        if(Application.platform == RuntimePlatform.Android){
            url = currentAd.googlePlayLink;
        } else if (Application.platform == RuntimePlatform.IPhonePlayer){
            url = currentAd.appStoreLink;
        }
        Application.OpenURL(url);
    }
}

[System.Serializable]
public class GameAd
{
    public Sprite   image;
    public string   gameTitle;
    public string   googlePlayLink;
    public string   amazonLink;
    public string   appStoreLink;
}
