/*
 * Moves the ground along z with the car, keeping the starting offset, with x fixed at 0 and y
 * unchanged.
 */
using UnityEngine;

public class MyGround : MonoBehaviour
{
    public Vector3 offsetV3;
    // Use this for initialization
    void Start()
    {

    }
    public void setOffsetV3(Vector3 v3)
    {
        offsetV3 = v3;
    }
    public void updatePos(Vector3 carPos)
    {
        transform.localPosition = new Vector3(0,transform.localPosition.y, carPos.z - offsetV3.z);
    }
}
