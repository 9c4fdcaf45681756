/*
 * Makes the camera follow the car along z with lag. It never moves backward and tracks only 30% of
 * the car's x. On success it tweens to a fixed pose beside the parked car, mirrored for the right
 * side.
 */
using UnityEngine;
using DG.Tweening;

public class MyCamera : MonoBehaviour
{
    public Vector3 offsetV3;
    public Vector3 successPos;
    public Vector3 rotationV3;
    void Start()
    {
        successPos = new Vector3(0.1f, 0.89f, -1.19f);
        rotationV3 = new Vector3(29.6f, -46.1f, 0);
    }
    public void setSuccess(bool isLeft,float z)
    {
        if(isLeft)
        {
            // The z of successPos is stored as an offset and added to the car's z. A right-side
            // park mirrors both x and yaw.
            successPos = new Vector3(successPos.x,successPos.y,(z + successPos.z));
        }
        else
        {
            successPos = new Vector3( -successPos.x, successPos.y,(z + successPos.z));
            rotationV3 = new Vector3(rotationV3.x,-rotationV3.y,rotationV3.z);
        }
        transform.DOMove(successPos, 1.2f);
        Vector3 tempV3 = new Vector3(transform.rotation.x,transform.rotation.y,transform.rotation.z);
        transform.DORotate(rotationV3-(tempV3), 1.2f);
    }
    public void setOffset(Vector3 v3)
    {
        offsetV3 = v3;
    }
    public void UpdatePos(Vector3 carPos,float carSpeed)
    {
        float doffZ = 0;
        Vector3 tempV3 = carPos- offsetV3;
        float disZ =  tempV3.z;
        // A target behind the camera keeps the current z. When the target is ahead, the Lerp
        // factor grows with the gap: a gap of 0.5 gives deltaTime × 8, and Lerp clamps the factor
        // at 1.
        if(tempV3.z < transform.localPosition.z)
        {
            disZ = transform.localPosition.z;
        }
        else
        {
            doffZ = tempV3.z - transform.localPosition.z;
        }
        transform.localPosition = Vector3.Lerp(transform.localPosition, new Vector3(tempV3.x* 0.3f, transform.localPosition.y, disZ),
            Time.deltaTime * (doffZ * 10 + 3));
    }
}
