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
        // Stores gdpr as 1 before the panel is destroyed.
        PlayerPrefs.SetInt("gdpr", 1);
        Destroy(this.gameObject);
    }
}
