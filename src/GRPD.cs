using UnityEngine;

public class GRPD : MonoBehaviour
{
    public GameObject GPDRPanel;
    // Use this for initialization
    void Start()
    {

    }

    public void closeGPDRPanel()
    {
        // Stores gdpr as 1 and lets time run again (showGDPR froze it) before the panel is destroyed.
        PlayerPrefs.SetInt("gdpr", 1);
        Time.timeScale = 1f;
        Destroy(this.gameObject);
    }
}
