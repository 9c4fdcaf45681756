/*
 * Keeps a ring of road segments ahead of the car by cloning the first listed segment, then
 * recycling whichever active segment falls behind. Start builds five clones spaced roadSegDis
 * apart along local z, and each clone fills its own side objects. Segment 0 is filled only after
 * that, so the clones are copied before it has any spawned children. UpdateRoads and
 * getNextParkPos look only at active segments.
 */
using System.Collections.Generic;
using UnityEngine;

public class MyRoadSegs : MonoBehaviour
{
    public List<RoadSeg> parkingRoadSegs;
    public RoadSeg roadSeg;
    public List<int> indexs;
    float roadSegDis = 29.276f;

    // Start is called before the first frame update
    void Awake()
    {

    }

    void Start()
    {
        indexs = new List<int>();
        createRoadSeg(5);
        parkingRoadSegs[0].roadSegIndex = 0;
        parkingRoadSegs[0].createSideObjs();
    }

    void createRoadSeg(int num)
    {

        for (int i = 0; i < num; i++)
        {
            GameObject roadSegObj = Instantiate(parkingRoadSegs[0].gameObject, transform);
            roadSegObj.transform.localPosition = parkingRoadSegs[0].transform.localPosition + new Vector3(0, 0, roadSegDis * (i + 1));
            RoadSeg roadSeg1 = roadSegObj.GetComponent<RoadSeg>();
            roadSeg1.roadSegIndex = i + 1;
            roadSeg1.createSideObjs();
            parkingRoadSegs.Add(roadSeg1);
            roadSegObj.SetActive(false);
        }

        parkingRoadSegs[1].gameObject.SetActive(true);

        // indexs holds the segment indices twice, so indexs[i + 1] and indexs[i + 2] wrap past the
        // end: with six segments and i = 5 they give 0 and 1.
        for (int j= 0;j < 2; j++)
        {
            for (int i= 0;i < parkingRoadSegs.Count; i++)
            {
                indexs.Add(i);
            }
        }
    }

    public void UpdateRoads(Vector3 carPos)
    {
        for (int i = 0; i < parkingRoadSegs.Count; i++)
        {
            if (!parkingRoadSegs[i].gameObject.activeSelf)
                continue;
            float distanceZOff = parkingRoadSegs[i].transform.localPosition.z - carPos.z;
            if (distanceZOff < -25)
            {
                parkingRoadSegs[i].gameObject.SetActive(false);
                // The segment two places on is moved one roadSegDis beyond the next one; e.g. i =
                // 0 moves segment 2 to segment 1's z plus roadSegDis. The break means at most one
                // segment is recycled per call.
                int i2 = indexs[i + 2];
                int i1 = indexs[i + 1];
                parkingRoadSegs[i2].transform.localPosition = parkingRoadSegs[i1].transform.localPosition + new Vector3(0, 0, roadSegDis);
                parkingRoadSegs[i2].gameObject.SetActive(true);
                break;
            }
        }
    }

    public Vector3 getNextParkPos(float carWorldZ)
    {
        // Sentinel z that is returned unchanged when no active segment reports a free spot.
        Vector3 emptyParkPos = new Vector3(0, 0, 1000000);
        for (int i = 0; i < parkingRoadSegs.Count; i++)
        {
            if (parkingRoadSegs[i].gameObject.activeSelf)
            {
                Vector3 outPos = parkingRoadSegs[i].getNearestParkPos(carWorldZ);
                if (outPos.z < emptyParkPos.z)
                {
                    emptyParkPos = outPos;
                }
            }
        }

        return emptyParkPos;
    }
}
