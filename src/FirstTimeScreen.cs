/*
 * Lets the player pick a difficulty on first launch and records that setup is done. Start loads
 * the saved difficulty index into the shared settings and the slider. Each slider change updates
 * the settings, saves the index to player prefs and refreshes the label. The OK button marks setup
 * done and opens the intro scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class FirstTimeScreen : MonoBehaviour
{
    public GameSettings.Settings m_gameSettings = null;

    public GameObject m_difficultySlider;
    public GameObject m_difficultyLabel;

    Slider m_slider;

    /* Use this for initialization */
    void Start () {

        m_slider = m_difficultySlider.GetComponent<Slider>();

        // Defaults to 0, the first entry of difficulties, when nothing has been saved yet.
        int value = PlayerPrefs.GetInt(Globals.PREFS_KEY_USER_DIFFICULTY, 0);
        m_gameSettings.difficulty = value;

        SetSliderDifficulty(m_gameSettings.difficulty);
        SetDifficultyText();
    }

 
    public void OnSliderValueChanged()
    {
        // The cast truncates, so a slider value of 2.7 selects index 2.
        int sliderValue = (int)m_slider.value;
        //set value in game settings
        if(sliderValue >= 0 && sliderValue < m_gameSettings.difficulties.Length)
        {
            m_gameSettings.difficulty = sliderValue;
        }

        SetSliderDifficulty(sliderValue);
        SetDifficultyText();
    }

    void SetSliderDifficulty(int value)
    {
        if(value >= 0 && value < m_gameSettings.difficulties.Length)
        {
            m_slider.value = value;

            //set playerp prefs
            PlayerPrefs.SetInt(Globals.PREFS_KEY_USER_DIFFICULTY, value);
            PlayerPrefs.Save();
        }
    }

    void SetDifficultyText()
    {
        // Precondition: difficulty must be a valid index into difficulties.
        string difficultyText = m_gameSettings.difficulties[m_gameSettings.difficulty].name;
        m_difficultyLabel.GetComponent<Text>().text = difficultyText;
    }

    public void OnOkButtonClick () {
        // A nonzero flag makes the splash screen skip this scene on later launches.
        PlayerPrefs.SetInt(Globals.PREFS_KEY_USER_FIRST_TIME, 1);
        PlayerPrefs.Save();
        SceneManager.LoadScene("IntroScreen");
    }
}
