using UnityEngine;

public class RoadSeg : MonoBehaviour
{
    public ParkingSides parkingSides;
    public Grounds grounds;
    public float roadLength;
    public GameObject roadsObj;
    public GameObject groundsObj;
    public int roadSegIndex;

    // Start is called before the first frame update
    void Start()
    {
        roadLength = 22;
    }

    public void createSideObjs()
    {
        // Buildings are created before the parking sides.
        grounds.createBuildings();

        // The tutorial layout with arrow signs is built only on segment 0, and only while fewer
        // than two arrow tips have been shown.
        if(PreManager.getArrowSignTipNum() < 2 && roadSegIndex == 0)
        {
            parkingSides.createHelpTipSideObjs(roadLength);
        }
        else
        {
            parkingSides.createSideObjs(roadLength);
        }
    }

    public Vector3 getNearestParkPos(float carWorldZ)
    {
        return parkingSides.getNearestParkPos(carWorldZ);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
