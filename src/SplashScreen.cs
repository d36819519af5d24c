/*
 * Shows the splash for m_splashTime seconds using a coroutine, then routes to first-time setup or
 * the intro screen.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

public class SplashScreen : MonoBehaviour {


    public float m_splashTime = 1.0f;

	// Use this for initialization
	void Start () {
        StartCoroutine(ExecuteAfterTime(m_splashTime));
    }
	

	void LoadNextScreen () {
        int firstTime = PlayerPrefs.GetInt(Globals.PREFS_KEY_USER_FIRST_TIME, 0);

        // 0 means the flag was never saved, since FirstTimeScreen stores 1 when setup is
        // confirmed.
        if (firstTime == 0)
        {
            SceneManager.LoadScene("FirstTimeScreen");
        } else 
        {
            SceneManager.LoadScene("IntroScreen");
        }
	}

    IEnumerator ExecuteAfterTime(float time)
    {
        yield return new WaitForSeconds(time);

        LoadNextScreen();
       
    }

}
