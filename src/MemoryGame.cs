/*
 * Runs a card-matching game. Start reads the current difficulty, sizes a grid and spawns face-down
 * cards whose front sprites come in shuffled pairs. Each card click goes through PickACard, which
 * reveals up to two cards and then starts a coroutine that waits one second and either removes a
 * matched pair or flips both cards back. The shared flags firstGuess and secondGuess block further
 * picks while a pair is pending. When every pair is found, it plays completion sounds and starts
 * the balloons; once the balloon manager reports back, the next button appears and picks the
 * following scene from the level list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;


public class MemoryGame : MonoBehaviour, IBalloonEventsListener
{
    public GameSettings.Settings m_settings;
    public BalloonsManager _balloonsManager;
    public GameObject   m_canvas;
    public GameObject   m_cardsParent;
    public GameObject   m_cardPrefab;
    public GameObject	_fxPrefab;
    public Button       m_backButton;
    public Button       m_nextButton;

    private Sprite      m_cardBackSprite;
    private bool        firstGuess;
	private bool        secondGuess;
	private int         firstGuessIndex, secondGuessIndex;
    private int         countCorrectGuesses;
    private int         totalGuesses;
    private GameSettings.Difficulty m_difficulty;


    List<CardData> m_cardsData = new List<CardData>();
 
    void Start()
    {
        // Leaving through the back button requires a hold, delivered by HoldToActivateButton's
        // event.
        m_backButton.GetComponent<HoldToActivateButton>().OnActivateEvent += onBackButtonClicked;
        m_nextButton.gameObject.SetActive(false);
        m_nextButton.onClick.AddListener(() => {onNextButtonClick();});

        // settings.difficulty is used as an index into the difficulties array.
        m_difficulty = m_settings.difficulties[m_settings.difficulty];
        int columns = m_difficulty.memoryGameColumns;
        int numberOfCards = m_difficulty.memoryGameCards;
        // One match is needed per two cards, so 12 cards need 6 matches; integer division drops an
        // odd leftover card.
        totalGuesses = numberOfCards/2;

        initCardsLayout(columns);
        initBoard(numberOfCards);
        _balloonsManager.setListener(this);
    }

    void Update(){

    }

    private void initCardsLayout(int columns){
        
        RectTransform canvasRect = m_canvas.GetComponent<RectTransform>();
        float canvasWidth = canvasRect.rect.width;
        float canvasHeight = canvasRect.rect.height;

        // Cards are square and sized from the canvas height only: 12 cards in 4 columns gives 3
        // rows, and a 600-unit canvas then yields 0.8*600/3 = 160 per cell.
        int rows = m_difficulty.memoryGameCards/columns;
        float minimumUseOfScreenSpace = 0.80f;
        float cardHeight = (minimumUseOfScreenSpace*canvasHeight)/rows;
        float cardWidth = cardHeight;

        GridLayoutGroup gridLayout = m_cardsParent.GetComponent<GridLayoutGroup>();
        gridLayout.constraintCount = columns;
        gridLayout.cellSize = new Vector2(cardWidth, cardHeight);
    }

    private void initBoard(int numberOfCards)
    {

        int randomIndx = UnityEngine.Random.Range(0, m_settings.memoryGameConfig.cardBacks.Length);
        m_cardBackSprite = m_settings.memoryGameConfig.cardBacks[randomIndx];

        for (int i = 0; i < numberOfCards; i++)
        {
            GameObject card = UnityEngine.Object.Instantiate(m_cardPrefab);
            CardData data = new CardData(); 
            // The index stored as the object name is how PickACard finds this card's data again.
            card.name = "" + i;
            card.transform.SetParent(m_cardsParent.transform, false);
            Button cardButton = card.GetComponent<Button>();
            cardButton.image.sprite = m_cardBackSprite;
            data.button = cardButton;
            m_cardsData.Add(data);
            // No index is captured here; PickACard reads it from the currently selected object
            // instead.
            cardButton.onClick.AddListener(() => { PickACard(); });
        }

        int availableImages = m_settings.memoryGameConfig.cards.Length;
        int halfOfTheNumberOfCards = m_cardsData.Count / 2;
        int[] codesArray = new int[m_cardsData.Count];
		// Fills the first half with random codes and mirrors them into the second half, so with 4
		// cards the array is [a, b, a, b] before shuffling.
		for (int i = 0; i < halfOfTheNumberOfCards; i++)
        {
            int randMemCode = UnityEngine.Random.Range(0, 100);
			codesArray[i] = randMemCode;
            codesArray[halfOfTheNumberOfCards + i] = codesArray[i];
        }
        codesArray = RandomizeArray(codesArray);
		
        for (int i = 0; i < codesArray.Length; i++)
        {
            // The modulo maps a code from 0 to 99 onto the available sprites; for example, code 57
            // with 10 images picks index 7.
            int imageIndx = codesArray[i] % availableImages;
            Sprite itemSprite = m_settings.memoryGameConfig.cards[imageIndx];
            m_cardsData[i].sprite = itemSprite;
        }
    }

    public void PickACard()
    {
        string name = EventSystem.current.currentSelectedGameObject.name;
        int cardIndex = int.Parse(name);

        CardData cardData = m_cardsData[cardIndex];
        AudioManager.PlayOneShot(GameSound.Pick);

        // The first pick only reveals the card; nothing is compared yet.
        if (!firstGuess)
        {
            firstGuess = true;
            firstGuessIndex = cardIndex;
            // show image
            cardData.button.image.sprite = cardData.sprite;
        }

        else if(!secondGuess && firstGuessIndex != cardIndex)
        {
            // This branch runs only when no second card is pending and a different card was
            // picked; clicks made during the one-second check fall through and are ignored.
            secondGuess = true;
            secondGuessIndex = cardIndex;
            // show image
            cardData.button.image.sprite = cardData.sprite;
            StartCoroutine(CheckIfImagesMatch());
        }
    }

    IEnumerator CheckIfImagesMatch() {
        yield return new WaitForSeconds(1.0f);
        // The two cards are compared by sprite name, not by code or by reference.
        string firstGuessImage = m_cardsData[firstGuessIndex].sprite.name;
        string secondGuessImage = m_cardsData[secondGuessIndex].sprite.name;
		
		if (firstGuessImage == secondGuessImage )
		{
            firstGuess = false;
            secondGuess = false;

            // solo hay dos sprites iguales
            m_cardsData[firstGuessIndex].button.interactable = false;
            m_cardsData[secondGuessIndex].button.interactable = false;

            // make corresponding cards transparent
            m_cardsData[firstGuessIndex].button.image.color = new Color(0, 0, 0, 0);
            m_cardsData[secondGuessIndex].button.image.color = new Color(0, 0, 0, 0);
			// The count is raised before CheckIfGameFinished below, so that check sees the new
			// total.
			countCorrectGuesses++;
            AudioManager.PlayOneShot(GameSound.PlacePiece);
            Vector3 posFistCard = m_cardsData[firstGuessIndex].button.transform.position;
			StartCoroutine(showFX(posFistCard));
            Vector3 posSecondCard = m_cardsData[secondGuessIndex].button.transform.position;
			StartCoroutine(showFX(posSecondCard));
			CheckIfGameFinished();
		}
        else {
            m_cardsData[firstGuessIndex].button.image.sprite = m_cardBackSprite;
            m_cardsData[secondGuessIndex].button.image.sprite = m_cardBackSprite;

			// Both flags reset only after the flip-back, so no new pick can start while the
			// mismatched cards are still showing.
			firstGuess = false;
			secondGuess = false;

            AudioManager.PlayOneShot(GameSound.Misplace);
		}

    }

	private void CheckIfGameFinished()
	{
		// This check is called only after a match, so completion is detected right after the last
		// pair is found.
		if (countCorrectGuesses == totalGuesses)
        {
            StartCoroutine( PlayLevelCompleteSounds());
            _balloonsManager.initBalloons();
		}
	}

    IEnumerator PlayLevelCompleteSounds(){
        AudioManager.PlayOneShot(GameSound.PuzzleComplete);
        yield return new WaitForSeconds(0.5f);
        AudioManager.PlayOneShot(GameSound.Applause);
    }

    public void onBalloonsFinished(){
        m_nextButton.gameObject.SetActive(true);
    }

    public void onNextButtonClick(){
        // Replays the memory scene without advancing Globals.currentLevel.
        if(m_settings.level[Globals.currentLevel].playAgainOnNext){
            SceneManager.LoadScene("MemoryGame");
        }else{
            // find the next level
            Globals.currentLevel++;
            // Wraps back to the first level after the last one.
            if(Globals.currentLevel >= m_settings.level.Length){
                Globals.currentLevel = 0;
            }
        
            GameSettings.Level level = m_settings.level[Globals.currentLevel];
            if(level.mode == GameSettings.GameMode.JigsawPuzzle){
                SceneManager.LoadScene("GamePlay");
            }else if(level.mode == GameSettings.GameMode.MemoryGame){
                SceneManager.LoadScene("MemoryGame");
            }else{
                // unknown mode, default to the puzzle game
                SceneManager.LoadScene("GamePlay");
            }
        }
    }

    IEnumerator showFX(Vector3 pos){
        GameObject fx = Object.Instantiate(_fxPrefab);
        // Takes the card's x and y but keeps the prefab's own z, so the effect stays at its depth.
        fx.transform.position = new Vector3(pos.x, pos.y, fx.transform.position.z);
        ParticleSystem ps = fx.GetComponent<ParticleSystem>();
		var main = ps.main;
        main.loop = false;
        // Waits one particle lifetime, read as a constant, before destroying the instance.
        yield return new WaitForSeconds(main.startLifetime.constant);
        Destroy(fx);
    }

    private int[] RandomizeArray(int[] array) {
        // A Fisher-Yates shuffle done in place; the same array is returned.
        for (int i = array.Length - 1; i > 0; i--) {
            int r = UnityEngine.Random.Range(0, i + 1);
            int tmp = array[i];
            array[i] = array[r];
            array[r] = tmp;
        }
        return array;
    }

    public void onBackButtonClicked(GameObject source)
    {
        SceneManager.LoadScene("MainMenu");
    }
}

class CardData
{ 
    public Sprite sprite; 
    public Button button;
};
