/*
 * Checks the attached particle system once a second and destroys its GameObject once neither it
 * nor its children are alive; with no ParticleSystem nothing happens.
 */
using System.Collections;
using UnityEngine;

public class AutoDestroyPs : MonoBehaviour
{


    // Use this for initialization
    void Start()
    {
        StartCoroutine("CheckIfAlive");
    }

    IEnumerator CheckIfAlive()
    {
        ParticleSystem ps = this.GetComponent<ParticleSystem>();

        while (ps != null)
        {
            yield return new WaitForSeconds(1.0f);
            if (!ps.IsAlive(true))
            {
                Destroy(this.gameObject);
                break;
            }
        }
    }
}
