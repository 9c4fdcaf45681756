/*
 * Plays back a queue of card objects one at a time. show resets the queue and callers add objects
 * with addCardContent. showNewCard spawns a copy of the current object at its position, pulses it,
 * destroys it and moves on to the next. When the queue runs out the panel hides itself, and Update
 * keeps the light background spinning at 15 degrees per second.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
public class ShowNewCardPanel : MonoBehaviour
{
    public List<GameObject> carContentObjs;
    public GameObject cardShowObj;
    public GameObject lightCarBg;
    private int carContentIndex;
    // Use this for initialization
    void Start()
    {

    }

    public void initNewCardPanel()
    {
        // Replacing the list drops anything queued before show, so cards must be added after show
        // is called.
        carContentObjs = new List<GameObject>();
        carContentIndex = 0;

    }

    public void showNewCard()
    {
        if (carContentIndex == carContentObjs.Count)
        {
            hide();
        }
        else
        {
            cardShowObj.transform.position = carContentObjs[carContentIndex].transform.position;
            GameObject cardObj = Instantiate(carContentObjs[carContentIndex], cardShowObj.transform);
            // Four yoyo loops scale the copy up to 1.2 and back twice over 1.2s. The completion
            // callback then destroys it and chains the next card.
            cardObj.transform.DOScale(1.2f, 0.3f).SetLoops(4, LoopType.Yoyo).onComplete = () => {
                Destroy(cardObj);
                showNewCard();
            };

        }
        // The index advances right after the tween starts, so the recursive call in the callback
        // reads the next entry.
        carContentIndex++;
    }
    // Update is called once per frame
    void Update()
    {
        lightCarBg.transform.Rotate(new Vector3(0, 0, 15*Time.deltaTime));
    }

    public void addCardContent(GameObject cardContentObj)
    {
        carContentObjs.Add(cardContentObj);
        
    }

    public void show()
    {
        gameObject.SetActive(true);
        initNewCardPanel();
    }
    public void hide()
    {
        gameObject.SetActive(false);
    }
}
