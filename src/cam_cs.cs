/*
 * Places a camera behind a target on each physics step. In mode 0, FixedUpdate rotates an offset,
 * built from height and distance and scaled by the target's x scale, by the smoothed heading plus
 * yawOffset, then adds the target's position; rotate shifts that yaw. Mode 1 skips this and leaves
 * the camera wherever moveCamera puts it. Call setCameraSettings first, since height and distance
 * start at zero.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class cam_cs : MonoBehaviour {
    public Text temp;
    public Transform target;
    public int camMode = 0;
    private bool isLoaded = false;
    private float angle = 0.0F;
    private float roll = 0.0F;
    private float heading = 0.0F;
    private float y = 0.0F;
    private float z = 0.0F;
    private float height;
    private float distance;
    public float smoothing = 5.0F;
    private float yawOffset = 180;

	void start() {
        isLoaded = true;
	}
	
	void FixedUpdate () {
		if (isLoaded == false)
        {
            isLoaded = true;
        }
        // Example: height 2, distance 5 and scale 3 give an offset of (0, 6, -15).
        Vector3 offset = new Vector3(0.0F, height * target.localScale.x, -distance * target.localScale.x);
        if (camMode == 0)
        {
            // Closes 5% of the remaining gap each step, taking the short way round; a heading of 0
            // chasing 100 becomes 5.
            heading = Mathf.LerpAngle(heading, target.eulerAngles.y, 0.05F);
            Quaternion rotation = Quaternion.Euler(target.eulerAngles.z +   angle, heading + yawOffset, roll);
            Vector3 position = (rotation * offset) + target.position;

            transform.rotation = rotation;
            transform.position = position;
        }
}

    public void toggleCamera()
    {
        if (camMode == 0)
        {
            camMode = 1;
        }
        else
        {
            camMode = 0;
        }
    }



    public void updateTarget(Transform newTarget)
    {
        target = newTarget;
    }

    public void rotate(String direction)
    {
        switch (direction)
        {

            case "left":
                // Each call turns the view 2 degrees; yawOffset starts at 180, a half turn from the
                // target's heading.
                yawOffset--;
                yawOffset--;
        
                break;
            case "right":
                // Each call turns the view 2 degrees the other way.
                yawOffset++;
                yawOffset++;
    
                break;
        }
    }

    public void moveCamera(string direction)
    {
        switch (direction)
        {
            case "foward":
                // Moves 0.3 units along the camera's own forward axis; in mode 0 the next
                // FixedUpdate overwrites this move.
                transform.Translate(0, 0, 0.3f);
                break;
            case "backward":
                transform.Translate(0, 0, -0.3f);
                break;
            default:
                break;

        }
    }

    public void setCameraSettings(float angle, float distance, float height)
    {
        this.angle = angle;
        this.distance = distance;
        this.height = height;
    }

    public void switchTarget(Transform target)
    {
        this.target = target;
    }
    
}
