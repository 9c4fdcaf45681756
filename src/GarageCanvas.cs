/*
 * Builds and runs the garage screen, which has 4 top slots and 24 garage slots of car cards filled
 * from PreManager's saved slot and unlock data. Awake creates the cards once, and Start fills
 * them. After half a second, Start either guides the player with a mask and a hand toward filling
 * an empty top slot, or shows the newly unlocked cards. A first card click selects a card, and a
 * second click swaps the two cards; addCardToTop moves a selected garage card into a top slot.
 * back clears the new-car list and then either returns to the home panel or reloads the game
 * scene.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GarageCanvas : MonoBehaviour
{
    public GameObject topCarCardContentObj;
    public GameObject cardSContentObj;
    public List<MyCarCard> topUsedCarCards;
    public List<MyCarCard> myCarCards;
    public GameObject carCardFab;
    /// <summary>
    /// Ids of unlocked cars in the garage, in ascending order. The list is rebuilt each time
    /// initGarageCarParas runs, and its order decides which garage card shows which car.
    /// </summary>
    private List<int> garageAllCars;//车库里的车
    public SelectedCarShowPanel selectCarShowPanel;
    /// <summary>
    /// This flag and selectedCardIndex together name the selected card: which list it is in and its
    /// index there. A selectedCardIndex of -1 means nothing is selected.
    /// </summary>
    private bool isTopCardSelected;
    private int selectedCardIndex;
    public Image maskImage;
    public GameObject handObj;
    public ShowNewCardPanel showNewCardPanel;
    public GameObject garageScrollViewObj;
    public GameObject topCarsContentObj;

    private void Awake()
    {
        selectCarShowPanel.hide();
        selectedCardIndex = -1;
        print("-------Garage-------awake");
        // The cards are created in Awake, so both lists exist before Start or show fills them.
        initGarage();
    }

    private void clear()
    {

    }

    // Use this for initialization
    private void Start()
    {
        maskImage.gameObject.SetActive(false);
        handObj.SetActive(false);
        initGarageCarParas();
        // Guidance takes priority: if a top slot is free and the first garage card holds a car,
        // the mask is shown rather than the new-card panel, even when new cars exist.
        if (getEmptyTopPosIndex() != -1 && myCarCards[0].carId != -1)
        {
            Invoke("maskGarageCar", 0.5f);
        }
        else
        if (GameManager.instance.newAddCarInfos.Count > 0)
        {
            Invoke("setNewCardsContent", 0.5f);
        }

        SoundManager.instance.play(12);
        Invoke("openEffect", 0.05f);
    }

    private void openEffect()
    {
        // Each view is pushed 300 units away, the scroll view down and the top row up, and tweened
        // back to its stored position with an overshooting ease.
        Vector3 pos = garageScrollViewObj.transform.localPosition;
        garageScrollViewObj.transform.localPosition -= new Vector3(0, 300, 0);
        garageScrollViewObj.transform.DOLocalMoveY(pos.y, 0.3f).SetEase(Ease.OutBack);

        Vector3 pos2 = topCarsContentObj.transform.localPosition;
        topCarsContentObj.transform.localPosition += new Vector3(0, 300, 0);
        topCarsContentObj.transform.DOLocalMoveY(pos2.y, 0.3f).SetEase(Ease.OutBack);
    }

    //引导玩家把鲁兹放到顶上
    private void maskGarageCar()
    {
        // Called from Start after a delay and again from addCardToTop. It points at the first
        // garage card while a top slot is free; otherwise it hides both the mask and the hand.
        int emptyTopIndex = getEmptyTopPosIndex();
        if (emptyTopIndex != -1 && myCarCards[0].carId != -1)
        {
            maskImage.gameObject.SetActive(true);
            setMaskImageInfo(myCarCards[0].bgImage);
        }
        else
        {
            maskImage.gameObject.SetActive(false);
            handObj.SetActive(false);
        }
    }

    //引导玩家把车移下顶部
    private void maskTopCar()
    {
        // Used after a card is selected, to point at the first empty top slot. Unlike
        // maskGarageCar, it leaves the mask and hand as they are when no slot is empty.
        int emptyTopIndex = getEmptyTopPosIndex();
        if (emptyTopIndex != -1 && myCarCards[0].carId != -1)
        {
            maskImage.gameObject.SetActive(true);
            setMaskImageInfo(topUsedCarCards[emptyTopIndex].bgImage);
        }
    }

    private void setMaskImageInfo(Image img)
    {
        handObj.SetActive(true);
        // Copies the target card's sprite, position and size onto the mask image so that the mask
        // outlines that card.
        maskImage.sprite = img.sprite;
        maskImage.transform.position = img.transform.position;
        maskImage.GetComponent<RectTransform>().sizeDelta = img.GetComponent<RectTransform>().sizeDelta;

        // Kills the earlier bobbing tween so that repeated calls don't stack loops.
        handObj.transform.DOKill();
        // posY is the card's centre minus half the hand's height and half the card's height. For
        // example, a card at y 500 with height 200 and a hand of height 100 gives 500 - 50 - 100 =
        // 350. The hand then starts at 340 and bobs down to 300.
        float posY = img.transform.position.y - handObj.GetComponent<RectTransform>().sizeDelta.y * 0.5f - img.GetComponent<RectTransform>().sizeDelta.y * 0.5f;
        handObj.transform.position = new Vector3(img.transform.position.x, posY - 10);
        handObj.transform.DOMoveY(posY -50 , 0.3f).SetLoops(-1, LoopType.Yoyo);
    }

    private int getEmptyTopPosIndex()
    {
        // Returns the lowest top-slot index from 0 to 3 whose saved car id is -1, or -1 when all
        // four slots are filled.
        for (int i = 0; i < 4; i++)
        {
            if (PreManager.getGarageTopCarId(i) == -1)
            {
                return i;
            }
        }

        return -1;
    }

    /// <summary>
    /// 初始化车库
    /// </summary>
    public void initGarage()
    {
        topUsedCarCards = new List<MyCarCard>();
        myCarCards = new List<MyCarCard>();
        for (int i = 0; i < 4; i++)
        {
            GameObject tmpCarCard = Instantiate(carCardFab, topCarCardContentObj.transform);
            MyCarCard myCarCard = tmpCarCard.GetComponent<MyCarCard>();
            // Each card records which list it belongs to and its index in that list; getMyCarCard
            // uses the same pair to find it again.
            myCarCard.isTopCard = true;
            myCarCard.cardIndex = i;
            myCarCard.garageCanvas = this;
            topUsedCarCards.Add(myCarCard);
        }

        for (int i = 0; i < 24; i++)
        {
            GameObject tmpCarCard = Instantiate(carCardFab, cardSContentObj.transform);
            MyCarCard myCarCard = tmpCarCard.GetComponent<MyCarCard>();
            myCarCard.isTopCard = false;
            myCarCard.cardIndex = i;
            myCarCard.garageCanvas = this;
            myCarCards.Add(myCarCard);
        }
    }

    /// <summary>
    /// 设置展示卡片的参数
    /// </summary>
    public void initGarageCarParas()
    {
        for (int i = 0; i < 4; i++)
        {
            MyCarCard myCarCard = topUsedCarCards[i];
            // Content is reactivated here because selection and the fly animations hide it.
            myCarCard.cardContent.SetActive(true);

            int carId = PreManager.getGarageTopCarId(i);
            if (carId != -1)
            {
                myCarCard.setCarInfo(carId);
                if (isNewUnlock(carId))
                {
                    // Cars in GameManager's new-car list get the effect image, and those whose
                    // unlock count is 0 also get the new icon.
                    myCarCard.showEffectImg(100);

                    if (PreManager.getCarUnlockNum(carId) == 0)//显示new图标 
                    {
                        myCarCard.setNewImg(true);
                    }
                }
            }
            else
            {
                myCarCard.setCarInfo(-1);
            }
        }

        // Garage cards are filled in list order. For example, with 5 garage cars, cards 0–4 show
        // them and cards 5–23 are set to -1 as empty.
        garageAllCars = getAllGarageCarIds();
        for (int i = 0; i < 24; i++)
        {
            MyCarCard myCarCard = myCarCards[i];
            myCarCard.cardContent.SetActive(true);

            int carId = -1;
            if (i < garageAllCars.Count)
            {
                carId = garageAllCars[i];
            }

            if (carId != -1)
            {
                myCarCard.setCarInfo(carId);
                if (isNewUnlock(carId))
                {
                    myCarCard.showEffectImg(100);
                    if (PreManager.getCarUnlockNum(carId) == 0)//显示new图标
                    {
                        myCarCard.setNewImg(true);
                    }
                }
            }
            else
            {
                myCarCard.setCarInfo(-1);
            }
        }
    }

    private bool isNewUnlock(int carId)
    {
        for (int i = 0; i < GameManager.instance.newAddCarInfos.Count; i++)
        {
            if (GameManager.instance.newAddCarInfos[i].id == carId)
            {
                return true;
            }
        }

        return false;
    }

    private List<int> getAllGarageCarIds()
    {
        // Checks car ids 0–23 and keeps those that are both unlocked and in the garage. The result
        // is ascending and holds at most 24 ids, one per garage card.
        List<int> tmpIds = new List<int>();
        for (int i = 0; i < 24; i++)
        {
            if (PreManager.isCarUnlock(i) && PreManager.isCarInGarage(i))
            {
                tmpIds.Add(i);
            }
        }

        return tmpIds;
    }

    private void Update()
    {

    }

    public void show()
    {
        gameObject.SetActive(true);
        initGarageCarParas();
    }

    private void setNewCardsContent()
    {
        showNewCardPanel.show();
        // Passes the content of each card whose car is in the new-car list to the panel, top row
        // first, then starts the panel's display.
        for (int i = 0; i < topUsedCarCards.Count; i++)
        {
            if (isNewUnlock(topUsedCarCards[i].carId))
            {
                showNewCardPanel.addCardContent(topUsedCarCards[i].cardContent);
            }
        }
        for (int i = 0; i < myCarCards.Count; i++)
        {
            if (isNewUnlock(myCarCards[i].carId))
            {
                showNewCardPanel.addCardContent(myCarCards[i].cardContent);
            }
        }

        showNewCardPanel.showNewCard();
    }

    public void hide()
    {
        gameObject.SetActive(false);
    }

    public void back()
    {
        SoundManager.instance.play(11);
        // Clearing the list means the garage no longer marks these cars as new.
        GameManager.instance.newAddCarInfos.Clear();
        if (GameManager.instance.gameState == GameManager.GameState.READY)
        {
            // From READY, the home state, this resets the board cars and returns to the home panel without
            // reloading. Otherwise the game scene is reloaded.
            GameManager.instance.gameBoard.initCar();
            GameManager.instance.gameScene.showHomePanel();
            Destroy(gameObject);
        }

        else
        {
            SceneManager.LoadScene("GameScene");
        }
    }

    //设置顶部展示卡片抖动
    public void setTopCardsShake()
    {
        // Runs only when all four top slots are full. Each filled top card then rocks between -10
        // and 10 degrees every 0.35 s until clearTopCardsShake is called.
        if (getEmptyTopPosIndex() != -1)
        {
            return;
        }

        for (int i = 0; i < topUsedCarCards.Count; i++)
        {
            if (topUsedCarCards[i].carId != -1)
            {
                topUsedCarCards[i].transform.rotation = Quaternion.Euler(new Vector3(0, 0, -10));
                topUsedCarCards[i].transform.DORotate(new Vector3(0, 0, 10), 0.35f).SetLoops(-1, LoopType.Yoyo);
            }
        }
    }

    public void clearTopCardsShake()
    {
        for (int i = 0; i < topUsedCarCards.Count; i++)
        {
            // Stops the rocking loop and resets the rotation on every top card, whether it is
            // filled or empty.
            topUsedCarCards[i].transform.DOKill();
            topUsedCarCards[i].transform.rotation = Quaternion.Euler(Vector3.zero);
        }
    }

    public void onSelectedCarCardShowPanelClick()
    {
        SoundManager.instance.play(0);
        clearTopCardsShake();
        // Clicking the show panel cancels the selection, and the selected card's hidden content
        // flies back from the panel into place.
        doCardShowAnim(getMyCarCard(isTopCardSelected, selectedCardIndex).cardContent);
        selectCarShowPanel.hide();
        selectedCardIndex = -1;
    }

    private void doCardShowAnim(GameObject selectedCardObj)
    {
        // A copy of the card content starts at the show panel's card at double scale, then moves
        // and shrinks onto the real card in 0.2 s. On arrival the real content is shown, all cards
        // are refilled from saved data, and the copy is destroyed.
        GameObject tmpCard = Instantiate(selectedCardObj, transform);
        tmpCard.SetActive(true);
        tmpCard.transform.position = selectCarShowPanel.selectedCarCard.transform.position;
        tmpCard.transform.localScale = new Vector3(2, 2, 2);
        tmpCard.transform.DOScale(new Vector3(1, 1, 1), 0.2f);
        tmpCard.transform.DOMove(selectedCardObj.transform.position, 0.2f).onComplete = () =>
        {
            selectedCardObj.SetActive(true);
            initGarageCarParas();
            Destroy(tmpCard);
        };
    }

    //显示及隐藏顶部工具栏（先判断位置归属及可用性）
    public void onCardClick(int carId, Vector3 cardPos, bool isTopCard, int cardIndex)
    {
        SoundManager.instance.play(0);
        if (selectedCardIndex == -1)
        {
            // A first click selects the card: the show panel opens at the card, the top cards
            // shake, the choice is stored, and the card's content is hidden as if lifted.
            selectCarShowPanel.show();
            selectCarShowPanel.setCarInfo(cardPos, carId);
            setTopCardsShake();
            isTopCardSelected = isTopCard;
            selectedCardIndex = cardIndex;
            getMyCarCard(isTopCard, cardIndex).cardContent.SetActive(false);

            maskTopCar();
        }
        else
        {
            clearTopCardsShake();
            //换
            MyCarCard selectedCarCard = getMyCarCard(isTopCardSelected, selectedCardIndex);
            MyCarCard clickCardPanel = getMyCarCard(isTopCard, cardIndex);
            print(clickCardPanel.carId + "_" + selectedCarCard.carId);
            // A second click swaps the car ids of the clicked card and the selected card.
            int tmpCarId = clickCardPanel.carId;
            clickCardPanel.setCarInfo(selectedCarCard.carId);
            selectedCarCard.setCarInfo(tmpCarId);
            // A copy showing the selected slot's new car flies from the clicked card to the
            // selected card, while the clicked card plays the show-panel animation.
            GameObject tmpCard = Instantiate(selectedCarCard.cardContent, transform);
            tmpCard.SetActive(true);
            tmpCard.transform.position = clickCardPanel.cardContent.transform.position;
            tmpCard.transform.DOMove(selectedCarCard.cardContent.transform.position, 0.2f).onComplete = () =>
            {
                selectedCarCard.cardContent.SetActive(true);
                Destroy(tmpCard);
            };

            clickCardPanel.cardContent.SetActive(false);
            doCardShowAnim(clickCardPanel.cardContent);
            selectCarShowPanel.hide();
            selectedCardIndex = -1;
        }
    }

    //在已选中的情况，将其加载到顶部
    public void addCardToTop(int topCardIndex)
    {
        // Acts only when a garage card, not a top card, is selected; otherwise the call does
        // nothing.
        if (selectedCardIndex != -1 && !isTopCardSelected)
        {
            clearTopCardsShake();
            //换
            MyCarCard selectedCarCard = getMyCarCard(isTopCardSelected, selectedCardIndex);
            // The top slot takes the selected car's id, and whatever it held before is not passed
            // back. The garage card's carId is set to -1 directly, not through setCarInfo.
            topUsedCarCards[topCardIndex].setCarInfo(selectedCarCard.carId);
            topUsedCarCards[topCardIndex].cardContent.SetActive(false);
            doCardShowAnim(topUsedCarCards[topCardIndex].cardContent);

            selectCarShowPanel.hide();
            myCarCards[selectedCardIndex].carId = -1;
            selectedCardIndex = -1;

            // Runs the guidance again, so the hand moves on to the next step or disappears.
            maskGarageCar();
        }
    }

    /// <summary>
    /// isTopCard picks the list, and cardIndex must be 0–3 for top cards or 0–23 for garage cards.
    /// </summary>
    private MyCarCard getMyCarCard(bool isTopCard, int cardIndex)
    {
        if (isTopCard)
        {
            return topUsedCarCards[cardIndex];
        }
        else
        {
            return myCarCards[cardIndex];
        }
    }
}
