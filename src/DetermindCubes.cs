/*
 * At start, fits four boxes to a parking grid length: the park box takes that depth and the side
 * box 1.1 times it, while the head and back boxes sit 0.3 past each end.
 */
using UnityEngine;

public class DetermindCubes : MonoBehaviour
{
    public BoundBox headCube;
    public BoundBox backCube;
    public BoundBox sideCube;
    public BoundBox parkCube;

    #region Awake
    void Start()
    {
        setCubesPos(PreManager.GRID_LENGTH);
    }

    public void setCubesPos(float parkGridLength){
        parkCube.setBoxColSizeZ(parkGridLength);
        sideCube.setBoxColSizeZ(parkGridLength * 1.1f);
        headCube.transform.localPosition = new Vector3(headCube.transform.localPosition.x, headCube.transform.localPosition.y, parkGridLength * 0.5f + 0.3f);
        backCube.transform.localPosition = new Vector3(backCube.transform.localPosition.x, backCube.transform.localPosition.y, -parkGridLength * 0.5f - 0.3f);
    }
    #endregion

    void Update()
    {

    }
}
