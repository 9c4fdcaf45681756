/*
 * Start appends the ParkingGround component of each direct child to parkingGrounds, after any
 * entries already in the list. createBuildings then asks each of them to build its buildings.
 */
using System.Collections.Generic;
using UnityEngine;

public class Grounds : MonoBehaviour
{
    public List<ParkingGround> parkingGrounds;
    // Use this for initialization
    void Start()
    {
        foreach (Transform t1 in transform)
        {
            parkingGrounds.Add(t1.GetComponent<ParkingGround>());
        }
    }
    public void createBuildings()
    {
        for (int i=0;i< parkingGrounds.Count; i++)
        {
            parkingGrounds[i].createBuildingObjs();
        }
    }
    // Update is called once per frame
    void Update()
    {

    }
}
