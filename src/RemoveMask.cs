using UnityEngine;

public class RemoveMask : MonoBehaviour
{
    public HoleImage holeImage;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    public void removeHoleMask()
    {
        // Hole must be on this same object, or GetComponent returns null and this line throws.
        GetComponent<Hole>().enabled = false;
        holeImage.enabled = false;
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
