using UnityEngine;
using DG.Tweening;
using TMPro;

/// <summary>
/// The text beside the car after an attempt: "+$N", "Perfect!\n+$N", "crashed!" or "too far!".
/// </summary>
public class ParkingInfo : MonoBehaviour
{
    public TextMeshProUGUI infoText;

    public void showParkInfo(Vector3 carLocalPos, float doffX, string text)
    {
        infoText.text = text;
        transform.localPosition = new Vector3(carLocalPos.x + doffX, transform.localPosition.y, carLocalPos.z);
        gameObject.SetActive(true);
        // Pops in, then goes after 2 s.
        transform.localScale = Vector3.zero;
        transform.DOScale(1f, 0.3f).SetEase(Ease.OutBack);
        CancelInvoke();
        Invoke("hide", 2f);
    }

    void hide()
    {
        gameObject.SetActive(false);
    }
}
