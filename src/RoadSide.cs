/*
 * Lays out parking slots along one side of a road segment one at a time. It tracks the used length
 * in totalLength and the world position of the latest empty slot. Callers keep calling
 * createParkingObj until it returns false, and getNearestParkPos searches the empty slots for a
 * target ahead of the car.
 */
using System.Collections.Generic;
using UnityEngine;

public class RoadSide : MonoBehaviour
{
    public List<ParkingObj> parkingObjs;
    public GameObject parkObjFab;
    public float totalLength;
    public Vector3 lastPakingPlacePos;

    void Awake()
    {
        parkingObjs = new List<ParkingObj>();
        lastPakingPlacePos = new Vector3(0, 0, -10);
    }

    public bool createParkingObj(bool isEmpty,float roadLength)
    {
        if (totalLength < roadLength)
        {
            GameObject parkingSideObj = Instantiate(parkObjFab, transform);
            parkingSideObj.transform.localPosition = new Vector3(0, 0, totalLength);
            parkingObjs.Add(parkingSideObj.GetComponent<ParkingObj>());
            // A full slot is placed only if one grid still fits before roadLength; otherwise an
            // end piece fills the rest. Two-grid slots need two grids left and are never used on
            // level 0.
            if (totalLength + PreManager.GRID_LENGTH < roadLength)
            {
                bool isTwoGrid = true;
                if (roadLength-totalLength < PreManager.GRID_LENGTH * 2)
                {
                    isTwoGrid = false;
                }

                if(PreManager.getLevelIndex() == 0)
                {
                    isTwoGrid = false;
                }

                parkingObjs[parkingObjs.Count - 1].createSideObj(isEmpty, isTwoGrid);
                if (isEmpty)
                {
                    lastPakingPlacePos = parkingSideObj.transform.position;
                }
            }
            else
            {
                // Centre of the leftover space, local to the new slot. For example, roadLength 22
                // and totalLength 21 put the end piece at 0.5.
                float centerPosZ = (roadLength - totalLength) * 0.5f;
                parkingObjs[parkingObjs.Count - 1].createSideEnd(centerPosZ);
            }

            totalLength += parkingObjs[parkingObjs.Count - 1].length;

            return true;
        }
        else
        {
            return false;
        }
    }

    public Vector3 getLastParkingObjPos()
    {
        if (parkingObjs.Count > 0)
        {
            return parkingObjs[parkingObjs.Count - 1].transform.position;
        }
        else
        {
            return Vector3.zero;
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void destroyAllParkObjs()
    {
        while (parkingObjs.Count > 0)
        {
            Destroy(parkingObjs[parkingObjs.Count - 1].gameObject);
            parkingObjs.RemoveAt(parkingObjs.Count - 1);
        }
    }

    public Vector3 getNearestParkPos(float carZ)
    {
        // z 1000000 marks that no empty slot was found.
        Vector3 posValue = new Vector3(0, 0, 1000000);
        float distanceValue = 10000;
        for (int i = 0; i < parkingObjs.Count; i++)
        {
            if (parkingObjs[i].getIsEmpty())
            {
                // Measured to one grid past the cube, so a slot whose cube is up to one grid
                // behind the car still counts. Slots further back give a distance of 0 or less and
                // are skipped.
                float distance = PreManager.GRID_LENGTH + parkingObjs[i].boundParkCube.transform.position.z - carZ;
                if (distance > 0 && distance < distanceValue)
                {
                    distanceValue = distance;
                    posValue = parkingObjs[i].boundParkCube.transform.position;
                }
            }
        }

        return posValue;
    }
}
