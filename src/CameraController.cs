/*
 * Sets the camera x to the runner's distance from its start x and keeps y and z; e.g. a runner
 * moved from 5 to 35 puts the camera at 30.
 */
using UnityEngine;

public class CameraController : MonoBehaviour
{ 
    public GameObject runner;

    private Vector3 runnerInitPosition;

    void Start()
    {
        runnerInitPosition = runner.transform.position;
    }

    void Update()
    {
        transform.position = new Vector3(
            runner.transform.position.x - runnerInitPosition.x,
            transform.position.y, 
            transform.position.z
        );
    }
}
