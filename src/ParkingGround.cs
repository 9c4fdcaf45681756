using UnityEngine;

public class ParkingGround : MonoBehaviour
{


    // Start is called before the first frame update
    void Start()
    {
        // The tag is assigned at runtime, so it must exist in the project's tag list or Unity
        // throws.
        gameObject.tag = PreManager.PARKGROUND;
    }

    public void createBuildingObjs()
    {
        GameObject obj = Instantiate(GameManager.instance.getBuildingsObj(), transform);
        // The building set is placed at this ground's origin.
        obj.transform.localPosition = Vector3.zero;
    }

    // Update is called once per frame
    void Update()
    {

    }


}
