using UnityEngine;

public class BoundBox : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {

    }

    public void setBoxColSizeZ(float z){
        BoxCollider boxCol = GetComponent<BoxCollider>();
        boxCol.size = new Vector3(boxCol.size.x, boxCol.size.y, z);
    }

    // Update is called once per frame
    void Update()
    {

    }
}
