/*
 * Pulls one coin toward the runner while the magnet is on and the runner is within minDistanceX,
 * measured on x alone. The coin moves at most moveSpeed times the frame time and never overshoots.
 * Start records its local position so ResetPosition can put it back in its group.
 */
using UnityEngine;

public class MagneticController : MonoBehaviour {

    public GameObject runner;
    public float minDistanceX;
    public float moveSpeed;

    private Vector3 origin;

    void Start()
    {
        origin = this.transform.localPosition;
    }
	
	// Update is called once per frame
	void Update () {
		if(PlayConfig.instance.Magnetic && gameObject.activeSelf)
        {
            Vector3 distance = (transform.position - runner.transform.position);

            float distanceX = Mathf.Abs(distance.x);
            
            if (distanceX < minDistanceX)
            {
                float move = moveSpeed * Time.deltaTime;
                transform.position = Vector3.MoveTowards(transform.position, runner.transform.position, move);
            }
        }
	}

    public void ResetPosition()
    {
        transform.localPosition = origin;
    }
}
