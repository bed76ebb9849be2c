/*
 * Moves a road segment forward once it has fully passed behind the camera, then refills it through
 * the BlockGenerator on the same object.
 */
using UnityEngine;

public class RoadLooop : MonoBehaviour
{
    private Camera myCamera;

    private BoxCollider2D myBoxCollider2D;

    private BlockGenerator generator;

    // Use this for initialization
    void Start()
    {
        this.myCamera = Camera.main;

        this.myBoxCollider2D = GetComponent<BoxCollider2D>();

        this.generator = GetComponent<BlockGenerator>();
    }

    // Update is called once per frame
    void Update()
    {
        float recSizeX = this.myBoxCollider2D.size.x;

        //Choose the edge of the sprite
        if (transform.position.x + recSizeX < myCamera.transform.position.x)
        {
            // Jumps two widths ahead; e.g. width 20 at x 0 passes behind a camera at x 21 and
            // moves to x 40.
            transform.position = new Vector3(transform.position.x + (2.0f * recSizeX), transform.position.y, transform.position.z);

            if (PlayConfig.instance.HeadStart)
            {

                int camPosX = (int)myCamera.transform.position.x;

                // Bonus time holds while the camera's whole-number x is within BonusDistance
                // before HeadStartDistance, ends included; it is set before Generate so the refill
                // puts coins in every slot.
                if (camPosX >= PlayConfig.instance.HeadStartDistance - PlayConfig.instance.BonusDistance && 
                    camPosX <= PlayConfig.instance.HeadStartDistance)
                {
                    PlayConfig.instance.BonusTime = true;
                }
                else
                {
                    PlayConfig.instance.BonusTime = false;
                }
            }

            this.generator.Generate();
        }
    }
}
