/*
 * Shows a new SelectedCarCard that flies from a given world position to its place in the panel
 * while growing from half to full size. hide destroys that card along with hiding the panel.
 */
using UnityEngine;
using DG.Tweening;

public class SelectedCarShowPanel : MonoBehaviour
{
    public SelectedCarCard selectedCarCard;
    // Use this for initialization
    void Start()
    {

    }

    public void setCarInfo(Vector3 pos,int carId)
    {
        GameObject selectObj =Instantiate( GameManager.instance.selectCardFab, transform);
        selectObj.transform.localPosition=new Vector3(0,156,0);
        selectedCarCard = selectObj.GetComponent<SelectedCarCard>();
        // The target position is read right after the card is placed at local y 156, before it is
        // moved to the start point.
        Vector3 pos2 = selectedCarCard.transform.position;
        
        selectedCarCard.setCarIdAndInfo(carId);
        // The card starts at half scale on the caller's position, then scales and moves to full
        // size at pos2 over the same 0.3s.
        selectedCarCard.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
        selectedCarCard.transform.position = pos;
        selectedCarCard.transform.DOScale(new Vector3(1,1,1), 0.3f);
        selectedCarCard.transform.DOMove(pos2, 0.3f);
       
    }

    public void hide ()
    {
        Destroy(selectedCarCard.gameObject);
        gameObject.SetActive(false);
    }

    public void show ()
    {
        gameObject.SetActive(true);
    }


}
