/*
 * Gives every child of this object a random rotation and a random offset of up to 30 units, then
 * pulses each child's scale forever between zero and a random size.
 */
using DG.Tweening;
using UnityEngine;

public class EffectCardImg : MonoBehaviour
{
    private void Start()
    {
        showEffect();
    }

    private void showEffect()
    {
        foreach (Transform child in transform)
        {
            child.transform.localScale = Vector3.zero;
            child.transform.Rotate(new Vector3(0, 0, Random.Range(0, 360)));
            child.transform.localPosition += new Vector3(Random.Range(-30, 30), Random.Range(-30, 30), 0);
            child.transform.DOScale(Random.Range(1.0f, 2.0f), Random.Range(0.4f, 0.7f)).SetLoops(-1, LoopType.Yoyo);
        }
    }

    private void Update()
    {

    }
}
