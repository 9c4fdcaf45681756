/*
 * Holds the in-game readouts: a progress fill image, the money earned shown as "$n", and the car
 * count. Start fills the car count with the current level's total from GameManager.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GameUiCanvas : MonoBehaviour
{
    public Image progressImg;
    public TextMeshProUGUI makeMoneyText;
    public TextMeshProUGUI carNumText;

    private void Start()
    {
        setCarNumText(GameManager.instance.getTotalCarNum(PreManager.getLevelIndex()));
    }

    public void setCarNumText(int carNum)
    {
        carNumText.text = carNum + "";
    }

    public void setMakeMoneyText(int moneyNum)
    {
        makeMoneyText.text = "$" + moneyNum;
    }

    public void setProgress(float v)
    {
        // Values above 1 are capped at 1 before the fill is set; smaller values pass through
        // unchanged.
        v = v > 1 ? 1 : v;
        progressImg.fillAmount = v;
    }

    private void Update()
    {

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
