/*
 * Runs a press-and-release tutorial over the game board, pausing and resuming play through
 * Time.timeScale. The first press clears the overlay and forwards the press to gameBoard. 0.9s
 * later "Release" appears and time freezes. Releasing then forwards the release, increments the
 * saved tip count and destroys the canvas.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ParkingTipCanvas : MonoBehaviour
{

    public GameObject bgPanel;
    public TextMeshProUGUI textMesh;
    private bool isTouchDown;
    private bool isShowRelease;
    // Use this for initialization
    void Start ()
    {
        isTouchDown = false;
        isShowRelease = false;

    }

    public void onMouseDown ()
    {
        // A press while the tutorial is already under way only resumes time and sound.
        if (isTouchDown)
        {
            Time.timeScale = 1f;
            SoundManager.instance.resumeSound();
            return;
        }
        isTouchDown = true;
        bgPanel.GetComponent<Image>().color = new Color(0, 0, 0, 0);
        textMesh.text = string.Empty;
        // Invoke counts scaled time, so timeScale must be 1 (set just below) for this 0.9s delay
        // to elapse.
        Invoke("showRelease",0.9f);
        Time.timeScale = 1f;
        GameManager.instance.gameBoard.onMouseDown();
    }

    void showRelease ()
    {
        bgPanel.GetComponent<Image>().color = new Color(0, 0, 0, 0.3f);
        textMesh.text = "Release";
        isShowRelease = true;
        Time.timeScale = 0f;
    }
    public void onMouseUp ()
    {
        // Letting go before "Release" appears pauses time and sound instead of finishing the
        // tutorial.
        if (!isShowRelease)
        {
            Time.timeScale = 0f;
            SoundManager.instance.pauseSound();
            return;
        }
        
        Time.timeScale = 1f;

        GameManager.instance.gameBoard.onMouseUp();
        PreManager.setArrowSignTipNum(PreManager.getArrowSignTipNum() + 1);
        Destroy(gameObject);
    }

	// Update is called once per frame
	void Update ()
    {
	
	}
}
