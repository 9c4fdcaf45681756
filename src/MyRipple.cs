using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Ripple rings under a parked car, turned to its heading.
/// </summary>
public class MyRipple : MonoBehaviour
{
    public List<ParticleSystem> ripples;

    public void playPsEffect(Vector3 carLocalPos, float angle, int num)
    {
        transform.localPosition = new Vector3(carLocalPos.x, transform.localPosition.y, carLocalPos.z);
        transform.localEulerAngles = new Vector3(0, angle, 0);
        // num rings play: 3 for a perfect park, 1 otherwise.
        for (int i = 0; i < ripples.Count; i++)
        {
            ripples[i].gameObject.SetActive(i < num);
            if (i < num)
            {
                ripples[i].Play();
            }
        }
    }
}
