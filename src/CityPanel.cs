/*
 * Shows the current city's picture, its level number, its money target and its car count. It reads
 * the level index from PreManager and looks up the per-level sprite and numbers in GameManager.
 * Start sets the sprite and begins an endless sweep of the shadow image across the panel. show and
 * unlockNewCity both refresh the text through updatePanelInfo. unlockNewCity also swaps the
 * sprite, plays a sound, pulses the panel's scale and turns the effect images on, and hide turns
 * the effect image off again.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CityPanel : MonoBehaviour
{
    public Image cityImage;
    public GameObject effectImg;
    public GameObject shadowImg;
    public TextMeshProUGUI levelTextMesh;
    public TextMeshProUGUI needEarnTextMesh;
    public TextMeshProUGUI parkNumTextMesh;

    private void Start()
    {
        setCitySprite(GameManager.instance.getCityPanelSprite(PreManager.getLevelIndex()));

        //光效
        shadowImg.transform.localPosition = new Vector3(-1400, shadowImg.transform.localPosition.y);
        // The shadow starts at x = -1400 and slides to 1400 over 4 seconds, then jumps back to
        // -1400 on each loop, so the sweep never stops.
        shadowImg.transform.DOLocalMoveX(1400, 4f).SetLoops(-1, LoopType.Restart);
    }

    public void setCitySprite(Sprite citySprite)
    {
        cityImage.sprite = citySprite;
    }

    private void Update()
    {

    }

    private void showNewEffect()
    {
        shadowImg.SetActive(true);
        effectImg.SetActive(true);
    }

    public void setLevelText(int levelIndex)
    {
        levelTextMesh.text = "Level " + levelIndex;
    }

    public void setNeedEarnMoney(int needEarnMoney)
    {
        needEarnTextMesh.text = "Earn $" + needEarnMoney;
    }

    public void setTotalCarNumText(int carNum)
    {
        parkNumTextMesh.text = "Park " + carNum + " cars";
    }

    public void hide()
    {
        effectImg.SetActive(false);
        CancelInvoke();
        gameObject.SetActive(false);
    }

    public void show()
    {
        gameObject.SetActive(true);

        updatePanelInfo();
    }

    public void unlockNewCity()
    {
        setCitySprite(GameManager.instance.getCityPanelSprite(PreManager.getLevelIndex()));

        //动画
        SoundManager.instance.play(24);
        // Scales up to 1.2 in 0.2 s, then the completion callback scales back to 1, giving a 0.4 s
        // pulse.
        transform.DOScale(new Vector3(1.2f, 1.2f, 1), 0.2f).onComplete = () =>
        {
            transform.DOScale(new Vector3(1, 1, 1), 0.2f);
        };

        updatePanelInfo();
        showNewEffect();
    }

    public void updatePanelInfo()
    {
        int levelIndex = PreManager.getLevelIndex();
        // The stored index is zero-based, so index 0 is shown as "Level 1", while the money and
        // car lookups still use the raw index.
        setLevelText(levelIndex + 1);
        setNeedEarnMoney(GameManager.instance.getNeedEarnMoney(levelIndex));
        setTotalCarNumText(GameManager.instance.getTotalCarNum(levelIndex));
    }
}
