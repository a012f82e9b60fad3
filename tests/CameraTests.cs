using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class CameraTests {
	
	[Fact]
	public void FollowCameraTurnsTowardTheTargetAndStaysPutInModeOne(){
		Engine.NewScene();
		Transform target = new GameObject("target").transform;
		target.position = new Vector3(1, 0, 3);
		target.rotation = Quaternion.Euler(0, 100, 0);
		target.localScale = new Vector3(2, 2, 2);
		cam_cs cam = new GameObject("camera").AddComponent<cam_cs>();
		cam.switchTarget(target);
		cam.setCameraSettings(0, 4, 2);
		
		Engine.Frame();
		// 5% of the way from 0 to 100, behind the half turn e: the offset (0, 4, -8) turned 185 degrees.
		Assert.Equal(185f, cam.transform.eulerAngles.y, 3);
		Tests.Near(new Vector3(1 + 0.6972f, 4, 3 + 7.9696f), cam.transform.position);
		Engine.Frame();
		Assert.Equal(189.75f, cam.transform.eulerAngles.y, 3);
		
		cam.toggleCamera();
		Vector3 still = cam.transform.position;
		target.position = new Vector3(9, 0, 9);
		Engine.Frame();
		Tests.Near(still, cam.transform.position);
		cam.moveCamera("foward");
		// 0.3 along the view, heading 189.75.
		Tests.Near(still + new Vector3(-0.0508f, 0, -0.2957f), cam.transform.position);
		cam.moveCamera("backward");
		cam.moveCamera("up");
		Tests.Near(still, cam.transform.position);
	}
}
