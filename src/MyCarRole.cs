/*
 * Drives the player's car. Start derives the car id and its earnings from modelIndex. startFire
 * picks the forward speed and the sideways force from the car's speed class and scale, then drives
 * along z. While the button is held, startPark, addParkingForce and endPark swing and turn the car
 * toward the slot side, swapping the capsule friction materials for each phase. The collision and
 * trigger callbacks write the result flags on GameBoard and can end the attempt.
 */
using System.Collections.Generic;
using UnityEngine;

public class MyCarRole : MonoBehaviour
{
    public int modelIndex;//index
    public int carId;
    public Rigidbody rigidBody;
    public List<CapsuleCollider> capColliders;
    public List<MyWheel> wheels;
    public PhysicMaterial phyMate_fri_0;
    public PhysicMaterial phyMate_fri_x;
    public PhysicMaterial phyMate_fri_1;
    public bool isLeft;
    public float speed;
    private float timeParking;
    public int earnMoney;
    private bool isConnectJoint;
    void Awake()
    {
        // The capsules start with the phyMate_fri_x material until startFire switches them.
        for (int i = 0; i < capColliders.Count; i++)
        {
            capColliders[i].material = phyMate_fri_x;
        }
    }
    void Start()
    {
        tag = PreManager.ROLE_CAR;
        carId = GameManager.instance.getCarIdByModelIndex(modelIndex);
        earnMoney = PreManager.getCarEarn(carId);
        // Two car ids earn 1.5× in a specific city, truncated to an int: 15 becomes 22.
        if(carId ==22 && GameManager.instance.currentCity == GameManager.City.London)
        {
            earnMoney = (int)(earnMoney*1.5f);
        }else if(carId == 23 && GameManager.instance.currentCity == GameManager.City.NewYork)
        {
            earnMoney = (int)(earnMoney* 1.5f);
        }
        print(carId + "earnMoney-====" + PreManager.getCarEarn(carId) + "_" + PreManager.getCarUnlockNum(carId));
        for (int i = 0; i < wheels.Count; i++)
        {
            Vector3 temp = wheels[i].transform.localPosition;
            // Every wheel is set to height 0.02 while keeping its x and z.
            wheels[i].transform.localPosition = new Vector3(temp.x, 0.02f, temp.z);
        }
        showOrHideTrails(false);
        isConnectJoint = false;
    }
    /// <summary>
    /// Speed class 1–3 and scale 1–3 pick the values. Any other class leaves speed and forceX
    /// unchanged. The car then moves forward along z at that speed.
    /// </summary>
    public void startFire()
    {
        for (int i = 0; i < capColliders.Count; i++)
        {
            capColliders[i].material = phyMate_fri_0;
        }
        int carSpeed = GameManager.instance.carParas[carId].speed;
        int carScale= GameManager.instance.carParas[carId].scale;
        if (carSpeed == 1)
        {
            speed = PreManager.speed_1;
            if (carScale == 1)
            {
                forceX = PreManager.mini_force_1;
            }
            else if (carScale == 2)
            {
                forceX = PreManager.medium_force_1;
            }
            else if (carScale == 3)
            {
                forceX = PreManager.big_force_1;
            }
        }else if(carSpeed == 2)
        {
            speed = PreManager.speed_2;
            if (carScale == 1)
            {
                forceX = PreManager.mini_force_2;
            }
            else if (carScale == 2)
            {
                forceX = PreManager.medium_force_2;
            }
            else if (carScale == 3)
            {
                forceX = PreManager.big_force_2;
            }
        }
        else if (carSpeed == 3)
        {
            speed = PreManager.speed_3;
            if (carScale == 1)
            {
                forceX = PreManager.mini_force_3;
            }
            else if (carScale == 2)
            {
                forceX = PreManager.medium_force_3;
            }
            else if (carScale == 3)
            {
                forceX = PreManager.big_force_3;
            }
        }
        setV(new Vector3(0,0, speed));
    }
    public void setCarMesh(Mesh carMesh)
    {
        gameObject.GetComponent<MeshFilter>().mesh = carMesh;
    }
    public void startPark()
    {
        int soundId = 25;
        // The sound depends on the car's scale. The hold timer is reset and the trails are shown.
        // A drive effect spawns every 0.05s until endPark cancels it.
        if(GameManager.instance.carParas[carId].scale == 2)//medium
        {
            soundId = 26;
        }else if (GameManager.instance.carParas[carId].scale == 3)
        {
            soundId = 27;
        }
        SoundManager.instance.play(soundId);
        timeParking = 0;
        showOrHideTrails(true);
        for (int i = 0; i < capColliders.Count; i++)
        {
            capColliders[i].material = phyMate_fri_x;
        }
        InvokeRepeating("addDriveEffect", 0, 0.05f);
    }
    public void endPark()
    {
        CancelInvoke("addDriveEffect");
        float tempAngle = 0;
        print("----------time========="+ timeParking);
        // Spin about y is stopped, sideways velocity is cut by 30%, the trails are stopped and the
        // higher-friction material is applied.
        rigidBody.angularVelocity = new Vector3(rigidBody.angularVelocity.x,0, rigidBody.angularVelocity.z);
        rigidBody.velocity = new Vector3(rigidBody.velocity.x*0.7f, rigidBody.velocity.y, rigidBody.velocity.z);
        for (int i = 0; i < wheels.Count; i++)
        {
            wheels[i].stopTrail(transform.parent);
        }
        for (int i = 0; i < capColliders.Count; i++)
        {
            capColliders[i].material = phyMate_fri_1;
        }
        // A hold of more than 0.2s and less than 0.5s (for example 0.3s) takes this branch. It
        // moves the center of mass to the origin, pushes up and forward, spins the car about x and
        // plays a sound.
        if(timeParking > 0.2f && timeParking < 0.5f)
        {
            rigidBody.centerOfMass = new Vector3(0,0,0);
            rigidBody.AddRelativeForce(new Vector3(0, 10, 20));
            tempAngle = 205f;
            if (isLeft)
            {
                rigidBody.angularVelocity = new Vector3(tempAngle, 0, 0);
            }else
            {
                rigidBody.angularVelocity = new Vector3(tempAngle, 0, 0);
            }
            SoundManager.instance.play(8);
        }
        else
        {
            if (isLeft)
            {
                rigidBody.AddRelativeTorque(new Vector3(0, 0, -tempAngle));
            }
            else
            {
                rigidBody.AddRelativeTorque(new Vector3(0, 0, tempAngle));
            }
        }
    }
    private float forceX;
    /// <summary>
    /// GameBoard.FixedUpdate calls this once per physics step during an attempt. The yaw rate is
    /// capped at 3.15 before this step's torque is added. Torque and sideways force then point
    /// toward the slot side.
    /// </summary>
    public void addParkingForce()
    {
        addParkingTime();
        float maxAngular = 3.15f;
        if (isLeft)
        {
            if (Mathf.Abs(rigidBody.angularVelocity.y) > maxAngular)
            {
                rigidBody.angularVelocity = new Vector3(rigidBody.angularVelocity.x, -maxAngular, rigidBody.angularVelocity.z);
            }
            rigidBody.AddTorque(new Vector3(0, -PreManager.angularVelocity, 0));
            rigidBody.AddForce(new Vector3(-forceX, 0, 0));
        }
        else
        {
            if (Mathf.Abs(rigidBody.angularVelocity.y) > maxAngular)
            {
                rigidBody.angularVelocity = new Vector3(rigidBody.angularVelocity.x, maxAngular, rigidBody.angularVelocity.z);
            }
            rigidBody.AddTorque(new Vector3(0, PreManager.angularVelocity, 0));
            rigidBody.AddForce(new Vector3(forceX, 0, 0));
        }
    }
    public void setV(Vector3 v3)
    {
        rigidBody.velocity = v3;
    }
    public void setRotation(Vector3 v3)
    {
        rigidBody.rotation = Quaternion.Euler(v3);
    }
    /// <summary>
    /// Snaps the car to x 0 and stops all spin.
    /// </summary>
    public void setCenterPos()
    {
        rigidBody.transform.localPosition = new Vector3(0,rigidBody.transform.localPosition.y,rigidBody.transform.localPosition.z);
        rigidBody.angularVelocity = new Vector3(0, 0, 0);
    }
    // Update is called once per frame
    void Update()
    {

    }
    public void paused()
    {
        rigidBody.velocity = new Vector3(0, 0, 0);
    }
    public void resume()
    {
        setV(new Vector3(0, 0, speed));
    }
    void OnCollisionEnter(Collision collision)
    {
        string collisionTag = collision.gameObject.tag;
        // Hitting another car marks the attempt as crashed. The effect is shown at the first
        // contact point, and the sound depends on scale.
        if (collisionTag == PreManager.OTHER_CAR)
        {
            ParkingVehicleModel p = collision.gameObject.GetComponent<ParkingVehicleModel>();
            if(p !=null)
            {
                p.onCollisioned();
            }
            GameManager.instance.gameBoard.myPss.showCollision(collision.contacts[0].point);
            GameManager.instance.gameBoard.isCollisionObstacle = true;
            int soundId = 5;
            if (GameManager.instance.carParas[carId].scale == 2)//medium
            {
                soundId = 6;
            }
            else if (GameManager.instance.carParas[carId].scale == 3)
            {
                soundId = 7;
            }
            SoundManager.instance.play(soundId);
        }else if(collisionTag == PreManager.PARKGROUND)
        {
            // Touching the park ground or the road end while RUNNING ends the attempt as if the
            // button were released. onMouseUp changes the state, so this runs at most once.
            if (GameManager.instance.gameState == GameManager.GameState.RUNNING)
            {
                GameManager.instance.gameBoard.onMouseUp();
            }
        }else if(collisionTag == PreManager.OTHER_OBSTACLE)
        {
            SoundManager.instance.play(15);
        }else if(collisionTag == PreManager.ROAD_SIDE_END)
        {
            if (GameManager.instance.gameState == GameManager.GameState.RUNNING)
            {
                GameManager.instance.gameBoard.onMouseUp();
            }
        }
    }
    void OnTriggerEnter(Collider col)
    {
        string collisionTag = col.gameObject.tag;
        print("role trigger-----------------" + col.gameObject.tag+"_"+ col.gameObject.name);
        if (collisionTag == PreManager.BOUND_BOX)
        {
            // The bound-box and park-cube flags are only read later, by GameBoard.checkGameState.
            GameManager.instance.gameBoard.isCollisionBoundBox = true;
        }else if (collisionTag ==PreManager.PARK_CUBE)
        {
            GameManager.instance.gameBoard.isInParkBound = true;
        }else if(collisionTag == PreManager.PARKGROUND)
        {
            if (GameManager.instance.gameState == GameManager.GameState.RUNNING)
            {
                GameManager.instance.gameBoard.onMouseUp();
            }
        }
        else if(collisionTag == PreManager.ARROW_SIGN)
        {
            print("-------------------------------");
            // The arrow sign is consumed on contact, and the tip overlay appears while it has been
            // shown fewer than 2 times.
            Destroy(col.gameObject);
            if (PreManager.getArrowSignTipNum() < 2)
            {
                GameManager.instance.gameScene.showArrowTip();
            }
        }
    }
    private void showOrHideTrails(bool show)
    {
        for (int i = 0; i < wheels.Count; i++)
        {
            wheels[i].setTrailShow(show);
        }
    }
    public void destroyCar(float delayTime)
    {
        // The wheels are destroyed at once, and the body is hidden after delayTime.
        Invoke("hideThis", delayTime);
        for (int i = 0; i < wheels.Count; i++)
        {
            Destroy(wheels[i].gameObject, 0.0f);
        }
    }
    private void hideThis()
    {
        gameObject.SetActive(false);
    }
    public float getAllSpeed()
    {
        return rigidBody.velocity.magnitude;
    }
    public void addParkingTime()
    {
        // Adds the fixed step for each addParkingForce call, so timeParking measures the hold in
        // physics time.
        timeParking += Time.fixedDeltaTime;
    }
    public void setIsLeft(bool b)
    {
        isLeft = b;
    }
    public void stopCar()
    {
        rigidBody.velocity = Vector3.zero;
    }
    private void addDriveEffect()
    {
        // Spawns one effect at each of the first two wheels at height 0.13, so at least two wheels
        // are needed.
        GameObject instanceObject=Instantiate<GameObject>(GameManager.instance.drivePsFab, transform.parent);
        GameObject instanceObject1 = Instantiate<GameObject>(GameManager.instance.drivePsFab, transform.parent);
        instanceObject.transform.position = new Vector3(wheels[0].transform.position.x, 0.13f, wheels[0].transform.position.z);
        instanceObject1.transform.position = new Vector3(wheels[1].transform.position.x, 0.13f, wheels[1].transform.position.z);
    }
}
