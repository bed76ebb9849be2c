using UnityEngine;

/// <summary>
/// Makes an obstacle fall once it is within offset units of the road segment's far edge relative to
/// the camera.
/// </summary>
public class Drop : MonoBehaviour
{

    public float dropSpeed;
    public GameObject road;

    private Camera myCamera;

    public AudioClip dropSound;
    private bool playSound = false;

    private float offset = 10f;

    private Vector3 origin;

    // Use this for initialization
    void Start()
    {
        this.myCamera = Camera.main;

        // The start position is saved so a pooled block can be put back up after it has fallen.
        origin = this.transform.localPosition;

    }

    // Update is called once per frame
    void Update()
    {
        float recSizeX = this.road.GetComponent<BoxCollider2D>().size.x;

        // Half the road width past the camera centre, minus offset; with a width of 40 the drop
        // starts when the block is under 10 units ahead of the camera.
        if (transform.position.x < myCamera.transform.position.x + 0.5 * recSizeX - offset)
        {
            if (!this.playSound)
            {
                SoundManager.instance.PlaySingle(this.dropSound);
                // The sound plays once per fall; ResetDrop arms it again for a reused block.
                this.playSound = true;
            }

            float newpos = transform.position.y - dropSpeed * Time.deltaTime;
            // Clamped so the block stops at y = -6 instead of falling forever.
            newpos = newpos < -6f ? -6f : newpos;

            transform.position = new Vector3(transform.position.x, newpos, transform.position.z);
        }
    }

    public void ResetDrop()
    {
        transform.localPosition = origin;
        this.playSound = false;
    }
}
