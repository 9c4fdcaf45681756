/*
 * Hides both particle effects at start, then plays the start-fire effect at a given ground
 * position and the collision effect at most once. A flag set on the first showCollision call
 * blocks later plays until Start runs again.
 */
using UnityEngine;

public class MyPss : MonoBehaviour
{
    public ParticleSystem startFirePs;
    public ParticleSystem collisionPs;
    bool isCollisioned;

    // Start is called before the first frame update
    void Start()
    {
        isCollisioned = false;
        startFirePs.gameObject.SetActive(false);
        collisionPs.gameObject.SetActive(false);
    }

    public void showStartFire(Vector3 pos)
    {
        
        startFirePs.transform.position = new Vector3(pos.x,0.3f,pos.z);
        startFirePs.gameObject.SetActive(true);
        startFirePs.Play();
    }

    public void showCollision(Vector3 pos)
    {
        if (!isCollisioned)
        {
            collisionPs.transform.position = pos;
            collisionPs.gameObject.SetActive(true);
            collisionPs.Play();
        }

        isCollisioned = true;
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
