/*
 * Drives a fill-image progress bar with a text label. doAnimate fills the bar from 0 up to the
 * game scene's progress and then runs the given callback.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class EarnProgress : MonoBehaviour
{
    public delegate void MyEventCallBack();

    public Image progressImg;
    public TextMeshProUGUI progressText;

    private void Start()
    {

    }

    public void setProgressText(string str)
    {
        progressText.text = str;
    }

    public void doAnimate(MyEventCallBack callBack)
    {
        SoundManager.instance.play(28);

        progressImg.fillAmount = 0;
        // The duration grows with the target: for example, a progress of 0.6 fills in 0.9 s after
        // a 0.2 s delay. The callback runs only when the tween completes.
        progressImg.DOFillAmount(GameManager.instance.gameScene.gameProgress, GameManager.instance.gameScene.gameProgress * 1.5f).SetDelay(0.2f).onComplete = () =>
        {
            callBack();
        };
    }

    private void Update()
    {

    }

    public void setProgress(float v)
    {
        v = v > 1 ? 1 : v;
        progressImg.fillAmount = v;
    }

    public void hide()
    {
        gameObject.SetActive(false);
    }

    public void show()
    {
        gameObject.SetActive(true);
    }
}
