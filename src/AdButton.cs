using UnityEngine;
using UnityEngine.UI;

public class AdButton : MonoBehaviour
{

    public string m_AdUrl;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// An unset or empty URL is ignored so the button does nothing.
    /// </summary>
    public void OnClicked()
    {
        if(m_AdUrl==null || m_AdUrl.Equals(string.Empty)){
            // no ad boton has been defined
            return;
        }
        Application.OpenURL(m_AdUrl);
    }
}
