/*
 * On failure, places the police car 10 units past the player's car in z and tweens it to 0.5 past
 * over 2s. It plays a sound every 0.35s, playing a different sound on the fifth call and then
 * stopping. Contact with the player's car stops the tween and pushes the police car back.
 */
using UnityEngine;
using DG.Tweening;

public class MyPoliceCar : MonoBehaviour
{
    public Rigidbody rb;
    private Quaternion rotation;
    private int playNum;
    // Use this for initialization
    void Start()
    {
        // The starting rotation is saved so each failure starts the police car from the same pose.
        rotation = transform.rotation;
    }
    public void onFailed(Vector3 dPos)
    {
        playNum = 0;
        transform.rotation = rotation;
        transform.localPosition = new Vector3(0,0,dPos.z +10.0f);
        gameObject.SetActive(true);
        transform.DOLocalMoveZ(dPos.z + 0.5f, 2.0f);
        InvokeRepeating("playPoliceSound",0, 0.35f);
    }
    private void playPoliceSound()
    {
        playNum++;
        if (playNum >= 5)
        {
            SoundManager.instance.play(22);
            // CancelInvoke without arguments stops every pending Invoke on this component.
            CancelInvoke();
        }
        else
        {
            SoundManager.instance.play(20);
        }
    }
    void OnCollisionEnter(Collision collision)
    {
        print("police car tag ====" + collision.gameObject.tag);
        if(collision.gameObject.tag == PreManager.ROLE_CAR)
        {
            transform.DOKill();
            rb.velocity = new Vector3(0, 0, -3.0f);
        }
    }
    public void hide()
    {
        gameObject.SetActive(false);
    }
}
