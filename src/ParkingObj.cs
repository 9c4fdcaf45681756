/*
 * Represents one parking slot along a road side, either left empty or filled with spawned prefab
 * objects. Its length tells the owning side how far to advance before placing the next slot.
 */
using System.Collections.Generic;
using UnityEngine;

public class ParkingObj : MonoBehaviour
{
    public GameObject boundParkCube;
    public List<GameObject> parkingObjs;
    public bool isEmpty;
    public GameObject parkingTwoFab;
    public float length = PreManager.GRID_LENGTH;

    void Awake()
    {
        parkingObjs = new List<GameObject>();
    }

    void Start()
    {

    }

    public void createSideObj(bool isEmpty,bool isTwoGrid)
    {
        this.isEmpty = isEmpty;
        if (!isEmpty)
        {
            // Random.Range with ints excludes 9, so rad is 0 to 8. A two-grid object appears only
            // when rad is 4 and isTwoGrid is set, about one time in nine.
            int rad = Random.Range(0, 9);
            if (rad != 4 || !isTwoGrid)
            {
                GameObject parkingOneObj = Instantiate(GameManager.instance.getRandomOneGridObjFab(), transform);
                parkingObjs.Add(parkingOneObj);
                parkingOneObj.transform.localPosition = new Vector3(0, 0, PreManager.GRID_LENGTH * 0.5f);
                this.length = PreManager.GRID_LENGTH;
            }
            else
            {
                GameObject parkingTwoObj = Instantiate(parkingTwoFab, transform);
                parkingObjs.Add(parkingTwoObj);
                // The two-grid object is stretched to two grids along z and centred one grid in,
                // so it covers the whole double slot.
                parkingTwoObj.transform.localScale = new Vector3(parkingTwoObj.transform.localScale.x, parkingTwoObj.transform.localScale.y, PreManager.GRID_LENGTH * 2);
                parkingTwoObj.transform.localPosition = new Vector3(0, 0, PreManager.GRID_LENGTH *1);
                length = PreManager.GRID_LENGTH * 2;
            }

            
        }
        else
        {
            length = PreManager.GRID_LENGTH;
        }

    }

    public void createSideEnd(float centerPosZ)
    {
        GameObject parkingOneObj = Instantiate(GameManager.instance.getRandomSideEndObjFab(), transform);
        parkingObjs.Add(parkingOneObj);
        parkingOneObj.transform.localPosition = new Vector3(0, 0, centerPosZ);
        length = PreManager.GRID_LENGTH;
    }

    public bool getIsEmpty()
    {
        return isEmpty;
    }

    public void destroyAllParkObjs()
    {
        // Destroys from the end of the list, so each RemoveAt leaves the earlier indices
        // unchanged.
        while (parkingObjs.Count > 0)
        {
            Destroy(parkingObjs[parkingObjs.Count - 1]);
            parkingObjs.RemoveAt(parkingObjs.Count - 1);
        }
    }
}
