/*
 * Title screen: Play plays a pick sound and opens the main menu, and the exit button quits the
 * application.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class IntroScreen : MonoBehaviour {

    public GameObject m_exitButton;

	void Start () {
        // Exit is wired through the button's activate event rather than the inspector.
        m_exitButton.GetComponent<HoldToActivateButton>().OnActivateEvent += OnExitClicked;
	}
	void Update () {

	}

    public void OnPlayClicked()
    {
        //Sound for transition
        AudioManager.PlayOneShot(GameSound.Pick);
        SceneManager.LoadScene("MainMenu");
    }

    public void OnExitClicked(GameObject source)
    {
        Application.Quit();
    }

}
