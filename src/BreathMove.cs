/*
 * Makes a transform gently oscillate around the local position, scale and Euler rotation it had at
 * Start. Start caches those rest values and gives each axis a delegate: axes with zero speed keep
 * whatever value the transform already has, and the others follow a sine of one shared phase.
 * Update calls the current update delegate. When startTime is nonzero, that delegate is first a
 * delay phase, which switches itself to the motion phase once the delay has passed.
 */
using UnityEngine;
using System;

public class BreathMove : MonoBehaviour
{
	public float startTime;
	public Vector3 posMoveRadius;
	public Vector3 posMoveSpeed;
	public Vector3 sclMoveRadius;
	public Vector3 sclMoveSpeed;
	public Vector3 rotMoveRadius;
	public Vector3 rotMoveSpeed;

	/// <summary>
	/// Shared phase for all nine axes, advanced by elapsed seconds; it runs from -PI to just past
	/// PI before wrapping.
	/// </summary>
	private float curve;

	public Vector3 posDef;
	public Vector3 sclDef;
	public Vector3 rotDef;

	private float timer;
	private Vector3 tempVec;

	private Action update;
	private Func<float, float, float, float, float> updatePosX;
	private Func<float, float, float, float, float> updatePosY;
	private Func<float, float, float, float, float> updatePosZ;
	private Func<float, float, float, float, float> updateSclX;
	private Func<float, float, float, float, float> updateSclY;
	private Func<float, float, float, float, float> updateSclZ;
	private Func<float, float, float, float, float> updateRotX;
	private Func<float, float, float, float, float> updateRotY;
	private Func<float, float, float, float, float> updateRotZ;

	private void Start()
	{
		posDef = this.transform.localPosition;
		sclDef = this.transform.localScale;
		rotDef = this.transform.localEulerAngles;

		// A negative startTime is also nonzero, but the first UpdateTime call already meets timer
		// >= startTime and switches to motion.
		if (startTime != 0)
		{ update = UpdateTime; }
		else
		{ update = UpdateMove; }

		// A zero speed would make sin(curve * 0) always 0 and pin the axis to its rest value, so
		// such axes get the pass-through delegate and keep their current value instead.
		if (posMoveSpeed.x != 0)
		{ updatePosX = UpdateValue; }
		else
		{ updatePosX = UpdateValueDummy; }

		if (posMoveSpeed.y != 0)
		{ updatePosY = UpdateValue; }
		else
		{ updatePosY = UpdateValueDummy; }

		if (posMoveSpeed.z != 0)
		{ updatePosZ = UpdateValue; }
		else
		{ updatePosZ = UpdateValueDummy; }

		if (sclMoveSpeed.x != 0)
		{ updateSclX = UpdateValue; }
		else
		{ updateSclX = UpdateValueDummy; }

		if (sclMoveSpeed.y != 0)
		{ updateSclY = UpdateValue; }
		else
		{ updateSclY = UpdateValueDummy; }

		if (sclMoveSpeed.z != 0)
		{ updateSclZ = UpdateValue; }
		else
		{ updateSclZ = UpdateValueDummy; }

		if (rotMoveSpeed.x != 0)
		{ updateRotX = UpdateValue; }
		else
		{ updateRotX = UpdateValueDummy; }

		if (rotMoveSpeed.y != 0)
		{ updateRotY = UpdateValue; }
		else
		{ updateRotY = UpdateValueDummy; }

		if (rotMoveSpeed.z != 0)
		{ updateRotZ = UpdateValue; }
		else
		{ updateRotZ = UpdateValueDummy; }
	}

	private void Update()
	{
		update();
	}

	private void UpdateTime()
	{
		timer += Time.deltaTime;
		if (timer >= startTime)
		{ update = UpdateMove; }
	}

	private void UpdateMove()
	{
		// Once curve reaches PI it jumps straight to -PI rather than subtracting 2 * PI, so any
		// overshoot past PI in that frame is dropped.
		curve = curve < Mathf.PI ? curve + Time.deltaTime : -Mathf.PI;

		tempVec = this.transform.localPosition;
		tempVec.x = updatePosX(tempVec.x, posDef.x, posMoveRadius.x, posMoveSpeed.x);
		tempVec.y = updatePosY(tempVec.y, posDef.y, posMoveRadius.y, posMoveSpeed.y);
		tempVec.z = updatePosZ(tempVec.z, posDef.z, posMoveRadius.z, posMoveSpeed.z);
		this.transform.localPosition = tempVec;

		tempVec = this.transform.localScale;
		tempVec.x = updateSclX(tempVec.x, sclDef.x, sclMoveRadius.x, sclMoveSpeed.x);
		tempVec.y = updateSclY(tempVec.y, sclDef.y, sclMoveRadius.y, sclMoveSpeed.y);
		tempVec.z = updateSclZ(tempVec.z, sclDef.z, sclMoveRadius.z, sclMoveSpeed.z);
		this.transform.localScale = tempVec;

		tempVec = this.transform.localEulerAngles;
		tempVec.x = updateRotX(tempVec.x, rotDef.x, rotMoveRadius.x, rotMoveSpeed.x);
		tempVec.y = updateRotY(tempVec.y, rotDef.y, rotMoveRadius.y, rotMoveSpeed.y);
		tempVec.z = updateRotZ(tempVec.z, rotDef.z, rotMoveRadius.z, rotMoveSpeed.z);
		this.transform.localEulerAngles = tempVec;
	}

	/// <summary>
	/// Example: rest 1, radius 0.5, speed 2 and curve PI/4 give 1 + sin(PI/2) * 0.5 = 1.5; speed
	/// scales how fast the axis cycles against the shared phase, and radius is the peak offset.
	/// </summary>
	private float UpdateValue(float floatValue, float defValue, float radius, float speed)
	{ return defValue + Mathf.Sin(curve * speed) * radius; }
	private float UpdateValueDummy(float floatValue, float defValue, float radius, float speed)
	{ return floatValue; }
}
