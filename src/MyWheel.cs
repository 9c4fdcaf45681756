using UnityEngine;

public class MyWheel : MonoBehaviour
{
    TrailRenderer trail;

    // Start is called before the first frame update
    void Start()
    {
        trail = GetComponent<TrailRenderer>();
    }

    public void setTrailShow(bool b)
    {
        // Toggles the whole object, not just the trail renderer.
        this.gameObject.SetActive(b);
    }

    public void stopTrail(Transform tran)
    {
        // Reparents this object under tran, so it no longer moves with its current parent.
        this.gameObject.transform.parent = tran;
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
