/*
 * Jitters this object's local position, and copies it to the real camera, for a limited time after
 * ShakeCamera, then returns both to zero. UpdateCallback counts shakeTime down and, at most once
 * per 1/fps seconds, writes a random offset of up to ±shakeDelta on each axis around oldPos.
 * Nothing in the class assigns oldPos, so it stays the zero vector.
 */
using UnityEngine;

public class CameraShake : PMonoBase
{
	public float shakeTime;
	public float frameTime;
	public float fps = 20;
	public float shakeDelta = 0.005f;
	public bool isshakeCamera = false;/*设置开启/关闭 抖动镜头*/
	Vector3 oldPos;
	
	protected override void AwakeCallback()
	{
		ResetData();
	}
	
	void ResetData()
	{
		shakeTime = 0.5f;/*设置震动时间*/
		fps = 20;/*动画帧率*/
		frameTime = 0.03f;/*帧间隔时间*/
		shakeDelta = 0.005f;
		isshakeCamera = false;
	}
	
	protected override void UpdateCallback()
	{
		if (isshakeCamera && shakeTime > 0)
		{
			shakeTime -= Time.deltaTime;
			if (shakeTime <= 0f)
			{
				// ResetData restores the defaults, then StopShakeCamera zeroes shakeTime and snaps
				// both positions back to zero.
				ResetData();
				StopShakeCamera();
			}
			else
			{
				frameTime += Time.deltaTime;
				// With fps 20, a new offset lands once more than 0.05 s has accumulated; frameTime
				// starting at 0.03 makes the first offset come sooner.
				if (frameTime > (1.0 / fps))
				{
					frameTime = 0;
					transform.localPosition = new Vector3(
						shakeDelta * (-1 + 2 * Random.value) + oldPos.x,
						shakeDelta * (-1 + 2 * Random.value) + oldPos.y,
						shakeDelta * (-1 + 2 * Random.value) + oldPos.z
						);
					Main.Ins.mRealCameraCrl.mRealCamera.transform.localPosition = transform.localPosition;
				}
			}
		}
	}

	public void ShakeCamera(float delta = 0.005f, float shaketime = 0.5f)
	{
		isshakeCamera = true;
		shakeTime = shaketime;
		shakeDelta = delta;
	}

	public void StopShakeCamera()
	{
		shakeTime = 0.0f;
		isshakeCamera = false;
		transform.localPosition = Vector3.zero;
		Main.Ins.mRealCameraCrl.mRealCamera.transform.localPosition = transform.localPosition;
	}
}
