/*
 * Handles the gameplay scene's navigation. The back button, activated by holding, loads the main
 * menu. The next-level button stays hidden until other code shows it. When pressed, it advances
 * Globals.currentLevel, wrapping to the first level, and loads the scene that matches the new
 * level's mode.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UIManager : MonoBehaviour
{
    
    [SerializeField]
    private GameSettings.Settings _gameSettings;

    public Button  _backButton;
    public Button _nextLevel;

    // Start is called before the first frame update
    void Start() {
        HoldToActivateButton button = _backButton.GetComponent<HoldToActivateButton>();
        button.OnActivateEvent += onBackButtonClicked;

        _nextLevel.gameObject.SetActive(false);
        _nextLevel.onClick.AddListener(()=>onNextLevelClick());
    }

    private void onNextLevelClick() {
        // Wraps at the end, e.g. with 5 levels, index 4 becomes 5 and is reset to 0.
        Globals.currentLevel++;
        if (Globals.currentLevel >= _gameSettings.level.Length) {
            Globals.currentLevel = 0;
        }
        GameSettings.Level level = _gameSettings.level[Globals.currentLevel];
        // MemoryGame levels load their own scene, and every other mode loads GamePlay.
        if (level.mode == GameSettings.GameMode.JigsawPuzzle) {
            SceneManager.LoadScene("GamePlay");
        }
        else if (level.mode == GameSettings.GameMode.MemoryGame) {
            SceneManager.LoadScene("MemoryGame");
        }
        else {
            SceneManager.LoadScene("GamePlay");
        }
    }

    public void onBackButtonClicked(GameObject source) {
        SceneManager.LoadScene("MainMenu");
    }
}
