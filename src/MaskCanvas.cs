/*
 * Shows a copy of a given UI image at the same world position and size, and is toggled by
 * activating or deactivating the canvas object.
 */
using UnityEngine;
using UnityEngine.UI;

public class MaskCanvas : MonoBehaviour
{

    public Image maskImage;
    // Use this for initialization
    void Start()
    {

    }

    /// <summary>
    /// Only the sprite, world position and sizeDelta are copied. Rotation, scale and colour keep
    /// the mask image's own values.
    /// </summary>
    public void setMaskImageInfo(Image img)
    {
        maskImage.sprite = img.sprite;
        maskImage.transform.position = img.transform.position;
        maskImage.GetComponent<RectTransform>().sizeDelta = img.GetComponent<RectTransform>().sizeDelta;
    }

    public void hide()
    {

        gameObject.SetActive(false);
    }
    public void show()
    {

        gameObject.SetActive(true);
    }

    // Update is called once per frame
    void Update()
    {

    }
}
