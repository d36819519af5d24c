/*
 * Settings scene with the difficulty slider. Start loads the saved index into the shared settings
 * and the slider, and each slider change updates the settings, player prefs and the label. It
 * mirrors the first-time screen's difficulty handling without the OK step.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsMenu : MonoBehaviour {

    public GameSettings.Settings m_gameSettings = null;

    public Button m_removeAds;
    public Button m_restorePurchase;

    public GameObject m_difficultySlider;
    public GameObject m_difficultyLabel;

    Slider m_slider;

    /* Use this for initialization */
    void Start () {

        m_slider = m_difficultySlider.GetComponent<Slider>();

        int value = PlayerPrefs.GetInt(Globals.PREFS_KEY_USER_DIFFICULTY, 0);
        m_gameSettings.difficulty = value;

        SetSliderDifficulty(m_gameSettings.difficulty);
        SetDifficultyText();
    }

 
    public void OnSliderValueChanged()
    {
        int sliderValue = (int)m_slider.value;
        //set value in game settings
        if(sliderValue >= 0 && sliderValue < m_gameSettings.difficulties.Length)
        {
            // A slider value out of range leaves the current difficulty unchanged.
            m_gameSettings.difficulty = sliderValue;
        }

        SetSliderDifficulty(sliderValue);
        SetDifficultyText();
    }

    void SetSliderDifficulty(int value)
    {
        // Only valid indices are shown and saved, so this code never writes an index outside
        // difficulties to prefs.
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
        string difficultyText = m_gameSettings.difficulties[m_gameSettings.difficulty].name;
        m_difficultyLabel.GetComponent<Text>().text = difficultyText;
    }
}
