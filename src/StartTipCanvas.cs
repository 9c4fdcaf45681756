/*
 * Loops a tip animation: from 0.5 s, and then every 2.5 s, the car snaps back to its saved spot,
 * the circle grows in and the car slides to dObj. The get-it button appears after 4.5 s; hide
 * stores 0 for showtipfirst and calls gameBack.
 */
using UnityEngine;
using DG.Tweening;

public class StartTipCanvas : MonoBehaviour
{
    public GameObject circleImg;
    public GameObject carObj;
    public GameObject dObj;

    public GameObject getItBtn;

    public Vector3 pos;

    void Start ()
    {
        // Saved first so every effect pass restarts the car from this spot.
        pos = carObj.transform.localPosition;

        getItBtn.transform.localScale = Vector3.zero;
        getItBtn.transform.DOScale(new Vector3(1, 1, 1), 0.5f).SetDelay(4.5f);
        InvokeRepeating("effect", 0.5f, 2.5f);
        circleImg.transform.localScale = Vector3.zero;

    }

    void effect()
    {
        carObj.transform.localPosition = pos;
        circleImg.transform.localScale = Vector3.zero;
        circleImg.transform.DOScale(new Vector3(1, 1, 1), 0.4f).SetDelay(0.5f).onComplete = () =>
        {
            carObj.transform.DOLocalMove(dObj.transform.localPosition, 0.5f);
        };
    }

    public void hide()
    {
        PlayerPrefs.SetInt("showtipfirst", 0);
        GameManager.instance.gameScene.gameBack();

        Destroy(this.gameObject);


    }

    // Update is called once per frame
    void Update ()
    {
		
	}
}
