using UnityEngine;

public class ParkingVehicleModel : MonoBehaviour
{
    public Rigidbody rb;
    bool isCollisioned;

    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody>();
        // The low mass lets the player's car shove it easily.
        rb.mass = 0.1f;
        isCollisioned = false;
    }

    public void onCollisioned()
    {
        if (!isCollisioned)
        {
            // The torque is applied only on the first collision, about the local Z axis.
            rb.AddRelativeTorque(new Vector3(0, 0, 50));
        }

        isCollisioned = true;
    }

    // Update is called once per frame
    void Update()
    {
    }
}
