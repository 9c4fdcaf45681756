/*
 * Settings popup for vibration and sound, with both flags stored through PreManager. Each flag has
 * a left and a right object that flip around y to show off and return to 0 for on, and updateText
 * writes the stored flag into the label. Start applies the saved state when the popup opens.
 * policy and noAds forward to GameManager, and hide destroys the popup instead of deactivating it.
 */
using UnityEngine;
using DG.Tweening;
using TMPro;

public class Setting : MonoBehaviour
{
    public GameObject shakeLeft;
    public GameObject shakeRight;
    public GameObject soundLeft;
    public GameObject soundRight;
    public TextMeshProUGUI shakeText;
    public TextMeshProUGUI soundText;
    // Use this for initialization
    void Start()
    {
        // On open, the off state rotates to -180 degrees, while clicks rotate to 180. Both end
        // with the objects turned half a turn around y.
        if (!PreManager.isShakeOn())
        {
            shakeLeft.transform.DORotate(new Vector3(0f, -180f), 0.3f);
            shakeRight.transform.DORotate(new Vector3(0f, -180f), 0.3f);
        }


        if (!PreManager.isSoundOn())
        {
            soundLeft.transform.DORotate(new Vector3(0f, -180f), 0.3f);
            soundRight.transform.DORotate(new Vector3(0f, -180f), 0.3f);
        }
        updateText();
    }

    void updateText ()
    {
        if (!PreManager.isShakeOn())
        {
            shakeText.text = "vibrate off";
        }
        else
        {
            shakeText.text = "vibrate on";
        }

        if (!PreManager.isSoundOn())
        {
            soundText.text = "sound off";
        }
        else
        {
            soundText.text = "sound on";
        }
    }
	// Update is called once per frame
	void Update () {
	
	}

    public void onShakeClick ()
    {
        SoundManager.instance.play(0);
        // The flag is toggled first, so the check below reads the new value: turning vibration off
        // rotates to 180, and turning it on rotates back to 0.
        PreManager.setShake(!PreManager.isShakeOn());
        if (!PreManager.isShakeOn())
        {
            shakeLeft.transform.DORotate(new Vector3(0f,180f), 0.3f);
            shakeRight.transform.DORotate(new Vector3(0f, 180f), 0.3f);
        }
        else
        {
            shakeLeft.transform.DORotate(new Vector3(0f, 0f), 0.3f);
            shakeRight.transform.DORotate(new Vector3(0f, 0f), 0.3f);
        }
        updateText();
    }

    public void onSoundClick()
    {
        // Unlike onShakeClick, the sound setting changes before the click sound is requested.
        PreManager.setSound(!PreManager.isSoundOn());
        SoundManager.instance.play(0);
       
        if (!PreManager.isSoundOn())
        {
            soundLeft.transform.DORotate(new Vector3(0f, 180f), 0.3f);
            soundRight.transform.DORotate(new Vector3(0f, 180f), 0.3f);
        }
        else
        {
            soundLeft.transform.DORotate(new Vector3(0f, 0f), 0.3f);
            soundRight.transform.DORotate(new Vector3(0f, 0f), 0.3f);
        }
        updateText();


    }

    public void policy ()
    {
        SoundManager.instance.play(0);
        GameManager.instance.showGDPR();
    }

    public void noAds ()
    {
        SoundManager.instance.play(0);
        GameManager.instance.iapManager.myBuyNoAds();
    }

    /// <summary>
    /// The popup is destroyed rather than hidden, so each opening needs a fresh instance.
    /// </summary>
    public void hide ()
    {
        SoundManager.instance.play(0);
        Destroy(gameObject);
    }
}
