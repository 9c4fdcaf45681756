/*
 * Fills both sides of one road segment with parking slots, alternating calls to the two RoadSide
 * objects until each reports that it has reached roadLength. Calls with true leave a slot empty as
 * a parking target, and calls with false place filled slots. The help-tip layout puts empty slots
 * at fixed steps and marks them with arrow signs. The normal layout spaces empty slots by
 * distance.
 */
using UnityEngine;

public class ParkingSides : MonoBehaviour
{
    public RoadSide leftSide;
    public RoadSide rightSide;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    public void createHelpTipSideObjs(float roadLength)
    {
        bool b1 = true;
        bool b2 = true;
        int index = 0;
        bool isLeft = true;
        while (b1 || b2)
        {
            
            // At steps 5 and 8 one side gets an empty slot and the other a filled one. Because
            // isLeft starts true, step 5 empties the right side and step 8 empties the left.
            if (index == 5 || index == 8)
            {
                if (!isLeft)
                {
                    leftSide.createParkingObj(true, roadLength);
                    rightSide.createParkingObj(false, roadLength);
                    // The arrow goes half a grid past the slot's origin, which is the centre of a
                    // one-grid slot.
                    float pz1 = leftSide.parkingObjs[leftSide.parkingObjs.Count - 1].transform.position.z;
                    GameManager.instance.gameScene.createArrowSign(pz1 + PreManager.GRID_LENGTH * 0.5f,true);
                }
                else
                {
                    leftSide.createParkingObj(false, roadLength);
                    rightSide.createParkingObj(true, roadLength);
                    float pz2 = rightSide.parkingObjs[rightSide.parkingObjs.Count - 1].transform.position.z;
                    GameManager.instance.gameScene.createArrowSign(pz2 + PreManager.GRID_LENGTH * 0.5f,false);
                }

                isLeft = !isLeft;
            }

            b1 = leftSide.createParkingObj(false, roadLength);
            b2 = rightSide.createParkingObj(false, roadLength);
            index++;
        }
    }

    public void createSideObjs(float roadLength)
    {
        bool b1 = true;
        bool b2 = true;
        int index = 0;
        int rad = Random.Range(0, 2);
        // index is 0 here, so this branch runs only when rad is 0. That gives an opening empty
        // slot half the time, on a side picked 50/50.
        if (index >= rad)
        {
            int sideRad = Random.Range(0, 10);
            if (sideRad >= 5)
            {
                
                leftSide.createParkingObj(true, roadLength);
                rightSide.createParkingObj(false, roadLength);
            }
            else
            {
                
                rightSide.createParkingObj(true, roadLength);
                leftSide.createParkingObj(false, roadLength);
            }
        }

        b1 = leftSide.createParkingObj(false, roadLength);
        b2 = rightSide.createParkingObj(false, roadLength);
        while (b1 || b2)
        {
            Vector3 lastPkPos;
            // lastPkPos is the farther of the two sides' most recent empty slots. Before either
            // side has one, both hold the start value set in RoadSide.Awake.
            if (leftSide.lastPakingPlacePos.z > rightSide.lastPakingPlacePos.z)
            {
                lastPkPos = leftSide.lastPakingPlacePos;
            }
            else
            {
                lastPkPos = rightSide.lastPakingPlacePos;
            }

            Vector3 l1 = leftSide.getLastParkingObjPos();
            Vector3 l2 = rightSide.getLastParkingObjPos();
            float distanceL1 = Vector3.Distance(lastPkPos, l1);
            float distanceL2 = Vector3.Distance(lastPkPos, l2);
            // Vector3.Distance is a full 3D distance, so the lateral gap to the other side counts
            // too. The side whose last slot is nearer gets a new empty slot once its gap exceeds
            // 5. For example, lastPkPos at z 3 with the left's last slot at 9 and the right's at
            // 10, all at the same x, puts the empty slot on the left.
            float leng = 5;
            if (distanceL1 < distanceL2)
            {
                if (distanceL1 > leng)
                {
                    leftSide.createParkingObj(true, roadLength);
                    leftSide.createParkingObj(false, roadLength);
                    rightSide.createParkingObj(false, roadLength);
                }
                else if (distanceL2 > leng)
                {
                    rightSide.createParkingObj(true, roadLength);
                    rightSide.createParkingObj(false, roadLength);
                    leftSide.createParkingObj(false, roadLength);
                }
            }
            else
            {
                if (distanceL2 > leng)
                {
                    rightSide.createParkingObj(true, roadLength);
                    rightSide.createParkingObj(false, roadLength);
                    leftSide.createParkingObj(false, roadLength);
                }
                else if (distanceL1 > leng)
                {
                    leftSide.createParkingObj(true, roadLength);
                    leftSide.createParkingObj(false, roadLength);
                    rightSide.createParkingObj(false, roadLength);
                }
            }

            // These return values end the loop once neither side can take another slot.
            b1 = leftSide.createParkingObj(false, roadLength);
            b2 = rightSide.createParkingObj(false, roadLength);
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void destroyAllParkObjs()
    {
        leftSide.destroyAllParkObjs();
        rightSide.destroyAllParkObjs();
    }

    public Vector3 getNearestParkPos(float carWorldZ)
    {
        Vector3 leftPos = leftSide.getNearestParkPos(carWorldZ);
        Vector3 rightPos = rightSide.getNearestParkPos(carWorldZ);
        // Picks the spot with the smaller z, and ties go to the right side.
        if (leftPos.z < rightPos.z)
        {
            return leftPos;
        }
        else
        {
            return rightPos;
        }
    }
}
