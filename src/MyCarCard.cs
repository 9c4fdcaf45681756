/*
 * Represents one garage slot, in either the top row or the lower list, holding a car id or -1 for
 * empty. setCarInfo fills the visuals from GameManager sprites and PreManager earnings, and it
 * also writes the slot's state back to PreManager, so garage changes are saved through the card.
 * Clicks go to garageCanvas: a filled card reports its id, position and slot, while an empty top
 * card asks for a card to be added there.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

public class MyCarCard : MonoBehaviour
{
    public GameObject cardContent;
    public Image bgImage;
    public int carId;
    public TextMeshProUGUI earnText;
    public TextMeshProUGUI earnNumText;
    public Image carImg;
    public Text carIdText;
    public bool isTopCard;
    public int cardIndex;
    public GameObject newImg;
    public TextMeshProUGUI numText;
    public int num;
    public GameObject effectImgFab;
    public GameObject effectImgObj;
    public Button button;
    public GarageCanvas garageCanvas;
    /// <summary>
    /// The earnings, new badge and count label start hidden. setEarnNumText, setNewImg and setNum
    /// reveal them.
    /// </summary>
    void Awake ()
    {
        earnText.gameObject.SetActive(false);
        earnNumText.gameObject.SetActive(false);
        newImg.SetActive(false);
        numText.gameObject.SetActive(false);
       
    }
    // Use this for initialization
    void Start()
    {
        num = 0;
       
    }


    public void setNum (int n)
    {
        numText.gameObject.SetActive(true);
        numText.text = n + " card";
        num = n;
    }
    public void onClick ()
    {
      

        print("carid=="+carId+"_"+cardIndex);
        // -1 marks an empty slot. Clicking an empty card in the lower list only clears the new
        // badge.
        if (carId != -1)
        {
           

            garageCanvas.onCardClick(carId, transform.position,isTopCard,cardIndex);
        }
        else
        {

            if (isTopCard)
            {
                if (carId == -1)
                {
                    garageCanvas.addCardToTop(cardIndex);
                }
            }
          
        }
        setNewImg(false);
    }

    public void setCarInfo (int carId)
    {
        this.carId = carId;
        // An empty top slot shows "+" as its label, and an empty lower slot shows none. Any
        // running effect object is destroyed so it does not stay on a blank card.
        if (carId == -1)
        {
            if (isTopCard)
            {
                carIdText.gameObject.SetActive(true);
                carIdText.text = "+";
            }
            else
            {
                carIdText.gameObject.SetActive(false);
            }
            carImg.sprite = GameManager.instance.emptyCarSprite;
            earnText.gameObject.SetActive(false);
            earnNumText.gameObject.SetActive(false);
            setNewImg(false);
            if(effectImgObj!=null)
            Destroy(effectImgObj);
        }
        else
        {
            // Records that the car is in the garage, passing true for lower-list cards and false
            // for top cards.
            PreManager.setCarInGarage(carId, !isTopCard);
            carIdText.gameObject.SetActive(false);
            carIdText.text = carId + "";

            carImg.sprite = GameManager.instance.getCarCardSprite(carId);
            setEarnNumText(PreManager.getCarEarn(carId));
        }
        // This runs for both empty and filled cards, so getCarCardBgSprite must accept -1.
        bgImage.sprite = GameManager.instance.getCarCardBgSprite(carId);
   

        if (isTopCard)
        {
            // Top slots save their car id under cardIndex, including -1 when a slot is emptied.
            PreManager.setGarageTopCarId(cardIndex, carId);
        }
    }

    public void setEarnNumText (int earnNum)
    {
        earnText.gameObject.SetActive(true);
        earnNumText.gameObject.SetActive(true);
        earnNumText.text = "$" + earnNum;
    }
    public void setNewImg (bool b)
    {
        newImg.SetActive(b);
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void showEffectImg(int time)
    {
        // The move tween targets the current position, so it only acts as a timer: after time
        // seconds the effect is destroyed. effectImgObj keeps the newest instance so setCarInfo
        // can remove it early.
        effectImgObj = Instantiate(effectImgFab,cardContent.transform);
        effectImgObj.transform.localPosition = Vector3.zero;
        GameObject effect = effectImgObj;
        effectImgObj.transform.DOLocalMove(effectImgObj.transform.localPosition,time).onComplete = () => {
            Destroy(effect);
        };
    }
}
