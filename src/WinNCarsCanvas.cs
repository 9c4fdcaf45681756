/*
 * Deals a pack of 3, 25 or 75 car cards. createCard picks distinct cars and a card count for each,
 * applies every card to PreManager's unlock data, appends one NewAddCardInfo per car to
 * GameManager.newAddCarInfos and stacks a SelectedCarCard per car. Each onDown sends the top card
 * off to the left and restacks the rest. Once all are gone, showCardList lays the cars out in a
 * three-column grid and reveals the get button, whose getIt destroys the canvas and opens the
 * garage.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class WinNCarsCanvas : MonoBehaviour
{

    public GameObject selectedCarCardFab;

    public List<SelectedCarCard> selectedCarCards;
    /// <summary>
    /// Index into selectedCarCards of the card now on top; -1 once every card has been sent away.
    /// </summary>
    int currentIndex;
    public GameObject getBtn;

    public GameObject cardFab;

    List<int> carIds;
    List<int> cardNums;

    /// <summary>
    /// Lists are made in Awake, which runs when the object is created active, so createCard can be
    /// called right after Instantiate, before Start.
    /// </summary>
    void Awake()
    {
        selectedCarCards = new List<SelectedCarCard>();
        carIds = new List<int>();
        cardNums = new List<int>();

        getBtn.SetActive(false);
    }

    // Use this for initialization
    void Start()
    {

    }

    void createCard3()
    {
        for (int i = 0; i < 3; i++)
        {
            int carId = GameManager.instance.getRandomCarId();
            // Redraws until the id is not already in the pack, so the three cars differ.
            while (isSame(carId, carIds))
            {
                carId = GameManager.instance.getRandomCarId();
            }

            carIds.Add(carId);
            cardNums.Add(1);
        }
    }

    /// <summary>
    /// Example: cardNums {5, 9, 9, 17, 18} with a total of 75 returns 17.
    /// </summary>
    int getLeftCardsNum(int totalNum)
    {
        int sum = 0;
        for (int i = 0; i < cardNums.Count; i++)
        {
            sum += cardNums[i];
        }
        return totalNum - sum;
    }

    /// <summary>
    /// Two type-1 cars take 3 cards each (integer Range(3, 4) yields 3), leaving 19. Four type-0
    /// cars follow: the first three draw at least 1 and leave a card for each car still to come,
    /// and the last takes the rest so the pack totals 25.
    /// </summary>
    void createCard25()
    {
        for (int i = 0; i < 2; i++)
        {
            int carId = GameManager.instance.getRandomCarId();
            while (GameManager.instance.carParas[carId].type != 1 || isSame(carId, carIds))
            {
                carId = GameManager.instance.getRandomCarId();
            }
            carIds.Add(carId);
            cardNums.Add(Random.Range(3, 4));
        }

        for (int i = 2; i < 6; i++)
        {
            int carId = GameManager.instance.getRandomCarId();
            while (GameManager.instance.carParas[carId].type != 0 || isSame(carId, carIds))
            {
                carId = GameManager.instance.getRandomCarId();
            }
            carIds.Add(carId);

            if (i == 5)
            {
                cardNums.Add(getLeftCardsNum(25));
            }
            else
            {
                // At i = 2 with 19 cards left, the exclusive upper bound is 17, so the draw is 1
                // to 16, leaving at least 3 cards for the three cars after it.
                cardNums.Add(Random.Range(1, getLeftCardsNum(25) - (4 - i)));
            }

        }
    }

    /// <summary>
    /// One type-2 car gets 3 to 5 cards and two distinct type-1 cars 8 or 9 each. The first two
    /// type-0 cars take 15 to 19 each and the last takes the remainder, which these ranges keep
    /// between 14 and 26.
    /// </summary>
    void createCard75()
    {
        for (int i = 0; i < 1; i++)
        {
            int carId = GameManager.instance.getRandomCarId();
            while (GameManager.instance.carParas[carId].type != 2)
            {
                carId = GameManager.instance.getRandomCarId();
            }
            carIds.Add(carId);
            cardNums.Add(Random.Range(3, 6));
        }
        for (int i = 1; i < 3; i++)
        {
            int carId = GameManager.instance.getRandomCarId();
            while (GameManager.instance.carParas[carId].type != 1 || isSame(carId, carIds))
            {
                carId = GameManager.instance.getRandomCarId();
            }
            carIds.Add(carId);
            cardNums.Add(Random.Range(8, 10));
        }

        for (int i = 3; i < 6; i++)
        {
            int carId = GameManager.instance.getRandomCarId();
            while (GameManager.instance.carParas[carId].type != 0 || isSame(carId, carIds))
            {
                carId = GameManager.instance.getRandomCarId();
            }
            carIds.Add(carId);
            if (i == 5)
            {
                cardNums.Add(getLeftCardsNum(75));
            }
            else
            {
                cardNums.Add(Random.Range(15, 20));
            }
        }
    }

    // for group show :3 25 75
    public void createCard(int num)
    {
        if (num == 3)
        {
            createCard3();
        }
        else if (num == 25)
        {
            createCard25();
        }
        else if (num == 75)
        {
            createCard75();
        }

        //create newAddCarInfos
        for (int i = 0; i < carIds.Count; i++)
        {
            int id = carIds[i];

            GameManager.NewAddCardInfo newAddCardInfo = new GameManager.NewAddCardInfo();
            newAddCardInfo.id = id;
            // isNew and preEarnMoneyNum are taken before any card is applied. The first copy of a
            // locked car only unlocks it; each later copy, once isCarUnlock reports true, bumps
            // the count and adds the type's prize, so a new car with 3 cards adds two prizes.
            newAddCardInfo.isNew = !PreManager.isCarUnlock(id);
            newAddCardInfo.preEarnMoneyNum = PreManager.getCarEarn(id);

            int adder = 0;
            for (int j = 0; j < cardNums[i]; j++)
            {
                if (PreManager.isCarUnlock(id))
                {
                    PreManager.setCarUnlockNum(id, PreManager.getCarUnlockNum(id) + 1);
                    adder += PreManager.getSameCardPrizeByType(GameManager.instance.carParas[id].type);
                }
                else
                {
                    PreManager.setCarUnlock(id, true);
                }
            }
            newAddCardInfo.earnMoneyAddNum = adder;

            // Entries are appended in carIds order; the loop below and showCardList read them from
            // index 0, so they rely on the list holding no earlier entries.
            GameManager.instance.newAddCarInfos.Add(newAddCardInfo);
        }

        //create ui
        for (int i = 0; i < carIds.Count; i++)
        {
            int id = carIds[i];
            GameObject obj = Instantiate(selectedCarCardFab, this.transform);
            SelectedCarCard selectedCarCard = obj.GetComponent<SelectedCarCard>();
            selectedCarCard.setCarIdAndInfo(id);
            selectedCarCard.setNum(cardNums[i]);
            selectedCarCard.setNew(GameManager.instance.newAddCarInfos[i].isNew);
            selectedCarCard.setEarnNumText(GameManager.instance.newAddCarInfos[i].preEarnMoneyNum);
            selectedCarCard.earnNumAdd = GameManager.instance.newAddCarInfos[i].earnMoneyAddNum;

            // Depth counts from the top card, the last one made, which is drawn above the rest.
            // With 6 cards, card 0 goes to (200, 225) tilted -12.5 degrees over 0.72 s, and card 5
            // stays at the origin.
            float xOffset = 40 * (carIds.Count - i - 1);
            float yOffset = 45 * (carIds.Count - i - 1);
            float rotOffset = -2.5f * (carIds.Count - i - 1);
            obj.transform.DOLocalMove(new Vector3(xOffset, yOffset, 0), (carIds.Count - i) * 0.12f);
            obj.transform.DOLocalRotate(new Vector3(0, 0, rotOffset), (carIds.Count - i) * 0.12f);

            // Deeper cards are dimmed by 20/255 per step: depth 5 gives 155/255, about 0.61.
            float a = (255 - (carIds.Count - i - 1) * 20) / 255.0f;
            selectedCarCard.bgImg.color = new Color(a, a, a, 1.0f);

            selectedCarCards.Add(selectedCarCard);
        }
        currentIndex = selectedCarCards.Count - 1;

        // The top card shows its earnings-added text only if its car has an unlock count above
        // zero.
        if (PreManager.getCarUnlockNum(selectedCarCards[selectedCarCards.Count - 1].carId) > 0)
        {
            selectedCarCards[selectedCarCards.Count - 1].updateEarnAddText();
        }
    }

    //card moveleft
    public void onDown()
    {

        // Restacks the cards below the leaving one with currentIndex as the new count, so card
        // currentIndex - 1 takes depth 0 at the origin and, if its car's unlock count is above
        // zero, refreshes its earnings text.
        if (currentIndex > -1)
        {
            selectedCarCards[currentIndex].transform.DOLocalMove(new Vector3(-1500, 0, 0), 0.5f);
            for (int i = 0; i < currentIndex; i++)
            {
                //localmove
                float xOffset = 40 * (currentIndex - i - 1);
                float yOffset = 45 * (currentIndex - i - 1);
                float rotOffset = -2.5f * (currentIndex - i - 1);
                selectedCarCards[i].transform.DOLocalMove(new Vector3(xOffset, yOffset, 0), 0.3f);
                float z = rotOffset - selectedCarCards[i].transform.localRotation.z;
                if (i == (currentIndex - 1))
                {
                    selectedCarCards[i].transform.DOLocalRotate(new Vector3(0, 0, z), 0.3f);
                    if (PreManager.getCarUnlockNum(selectedCarCards[i].carId) > 0)
                    {
                        selectedCarCards[i].updateEarnAddText();
                    }
                }
                else
                {
                    selectedCarCards[i].transform.DOLocalRotate(new Vector3(0, 0, z), 0.3f);
                }


                float a = (255 - (currentIndex - i - 1) * 20) / 255.0f;
                selectedCarCards[i].bgImg.color = new Color(a, a, a, 1.0f);
            }
        }

        // Only the press that reaches exactly -1 schedules showCardList, 0.5 s after the last card
        // starts leaving; further presses take currentIndex below -1 and do nothing else.
        currentIndex--;
        if (currentIndex == -1)
        {
            Invoke("showCardList", 0.5f);
        }

    }

    void showCardList()
    {
        float cardX = 250;
        float cardY = 350;
        for (int i = 0; i < selectedCarCards.Count; i++)
        {
            GameObject obj = Instantiate(cardFab, this.transform);
            MyCarCard myCarCard = obj.GetComponent<MyCarCard>();
            myCarCard.button.interactable = false;
            myCarCard.setCarInfo(selectedCarCards[i].carId);
            myCarCard.setNum(selectedCarCards[i].num);
            // Three cards per row: x is -250, 0 or 250, and each row sits 350 lower, starting from
            // y = 400, so card 4 lands at (0, 50).
            int line = i / 3;
            float x = (i - line * 3 - 1) * cardX;
            float y = -line * cardY + 400;
            obj.transform.localPosition = new Vector3(x, y, 0);
            obj.transform.localScale = new Vector3(0, 0, 0);
            // Cards pop in 0.1 s apart; the get button waits for all of them plus 0.3 s.
            obj.transform.DOScale(new Vector3(1, 1, 1), 0.2f).SetDelay(i * 0.1f);

            // Indexes newAddCarInfos by card position, matching the order in which createCard
            // appended them.
            myCarCard.setNewImg(GameManager.instance.newAddCarInfos[i].isNew);
            if (GameManager.instance.newAddCarInfos[i].isNew)
            {
                myCarCard.showEffectImg(100);
            }
        }
        getBtn.transform.localScale = Vector3.zero;
        getBtn.SetActive(true);
        getBtn.transform.DOScale(new Vector3(1, 1, 1), 0.2f).SetDelay(selectedCarCards.Count * 0.1f + 0.3f);

    }

    public void getIt()
    {
        // hide's Destroy is deferred to the end of the frame, so the garage call after it still
        // runs.
        hide();
        GameManager.instance.gameScene.showGaragePanel();
    }

    /// <summary>
    /// Linear search used by the draw loops to keep car ids in the pack distinct.
    /// </summary>
    bool isSame(int carId, List<int> carIds)
    {
        for (int i = 0; i < carIds.Count; i++)
        {
            if (carId == carIds[i])
            {
                return true;
            }
        }
        return false;
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void show()
    {
        this.gameObject.SetActive(true);
    }

    public void hide()
    {
        Destroy(this.gameObject);
    }
}
