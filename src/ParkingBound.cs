using UnityEngine;

/// <summary>
/// Holds no fields and no logic. Any role comes only from being attached.
/// </summary>
public class ParkingBound : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
