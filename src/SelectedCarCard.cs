/*
 * Fills a detail card for one car from GameManager.carParas, the card sprites and the saved
 * earnings in PreManager. setCarIdAndInfo is the main entry. It clears the bonus text and adds an
 * extra earnings line for two particular car ids. updateEarnAddText then animates a bonus counting
 * up to earnNumAdd, which callers must set first, and each step pops the label larger and back.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

public class SelectedCarCard : MonoBehaviour
{
    public Image bgImg;
    public int carId;
    public Image carImg;
    public List<GameObject> sizeGrids;
    public List<GameObject> speedGrids;
    public TextMeshProUGUI nameText;
    public TextMeshProUGUI typeText;
    public TextMeshProUGUI earnNumText;
    public TextMeshProUGUI earnNumAddText;
    public int earnNumAdd;
    public GameObject newImg;
    public bool isNew;
    public TextMeshProUGUI numText;
    private int tmpAddNum;
    public int num;
    public TextMeshProUGUI earnExtraText;
    /// <summary>
    /// Awake runs during Instantiate, so these defaults are already in place when a caller fills
    /// the card on the same frame.
    /// </summary>
    void Awake ()
    {
        newImg.SetActive(false);

        numText.gameObject.SetActive(false);
        earnExtraText.gameObject.SetActive(false);

        num = 0;
        isNew = false;
    }
    // Use this for initialization
    void Start()
    {
        // Start runs after a setCarIdAndInfo call made right after Instantiate, so that first call
        // uses the bgImg assigned in the Inspector. This line replaces it with the Image on this
        // object.
        bgImg = GetComponent<Image>();
    }

    public void setNum (int n)
    {
        numText.gameObject.SetActive(true);
        numText.text = n + " card";
        num = n;
    }

    public void setEarnExtraText (string str)
    {
        earnExtraText.gameObject.SetActive(true);
        earnExtraText.text= str;
    }

    public void setCarIdAndInfo (int carId)
    {
        this.carId = carId;

        // carId indexes carParas directly, so it must be a valid index. The -1 empty id used by
        // garage cards is not handled here.
        setTypeText(GameManager.instance.carParas[carId].typeString);
        setNameText(GameManager.instance.carParas[carId].name);
        setBgSprite(GameManager.instance.getCarCardBgSprite(carId));
        setCarSprite(GameManager.instance.getCarCardSprite(carId));
        setSizeGridNum(GameManager.instance.carParas[carId].scale);
        setSpeedGridNum(GameManager.instance.carParas[carId].speed);
        setEarnNumText(PreManager.getCarEarn(carId));
        setEarnAddNumText(0);

        if (carId == 22)
        {
            setEarnExtraText("earn +50% in london");
        }
        else if (carId == 23)
        {
            setEarnExtraText("earn +50% in newyork");
        }

    }

    public void setBgSprite (Sprite sprite)
    {
        bgImg.sprite = sprite;
    }
    public void setCarSprite (Sprite sprite)
    {
        carImg.sprite = sprite;


    }

    public void setSizeGridNum (int num)
    {
        // Lights the first num of three pips: 2 lights pips 0 and 1. Values above 3 light all
        // three, 0 or less lights none, and each list needs at least three entries.
        for(int a = 0; a < 3; a++)
        {
            sizeGrids[a].SetActive(a<num);
        }
    }
    public void setSpeedGridNum (int num)
    {
        for (int a = 0; a < 3; a++)
        {
            speedGrids[a].SetActive(a < num);
        }
    }

    public void setTypeText (string str)
    {
        typeText.text = string.Empty + str;
    }
    public void setNameText(string str)
    {
        nameText.text = string.Empty+str;
    }
    public void setEarnNumText(int earnNum)
    {
        earnNumText.text ="$"+ earnNum;
    }
    public void setEarnAddNumText(int earnAddNum)
    {
        // Zero clears the label instead of printing "+0".
        if (earnAddNum == 0)
        {
            earnNumAddText.text =string.Empty;
        }
        else
        {
            earnNumAddText.text = "+" + earnAddNum;
        }
       
    }
    public void setNew(bool b)
    {
        isNew = b;
        newImg.SetActive(b);
    }


    /// <summary>
    /// Counts the bonus up in steps of earnNumAdd/6 (at least 1) every 0.15s after 0.3s.
    /// </summary>
    public void updateEarnAddText ()
    {
        // Resetting tmpAddNum and the label makes each call count up from zero.
        tmpAddNum = 0;
        setEarnAddNumText(tmpAddNum);
        InvokeRepeating("showEarnAddEffect", 0.3f,0.15f);


    }
    public void showEarnAddEffect()
    {
        // With earnNumAdd 60 the steps run 10,20,...,60 and then stop. Below 6 the step is 1.
        tmpAddNum+=Mathf.Max(1, (int)(earnNumAdd/6f));
        // The count stops once the remainder falls below 1. With earnNumAdd 7 the step is 1, so 1
        // to 6 are shown and the seventh tick writes 7. With 0, the first step already passes, so
        // the label stays empty and the repeat is cancelled at once.
        if (earnNumAdd - tmpAddNum < 1)
        {
            CancelInvoke();
            setEarnAddNumText(earnNumAdd);
        }
        else
        {
            setEarnAddNumText(tmpAddNum);
        }

        // Each tick pops the label to 1.6x and back over 0.12s, which is shorter than the 0.15s
        // tick, so the pops do not overlap.
        Sequence seq = DOTween.Sequence();

        seq.Append(earnNumAddText.transform.DOScale(new Vector3(1.6f, 1.6f, 1.6f), 0.06f));
        seq.Append(earnNumAddText.transform.DOScale(new Vector3(1, 1, 1), 0.06f));

    }
}
