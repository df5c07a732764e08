/*
 * Spins its transform every frame about upVec, at rotationSpeed degrees per second scaled by frame
 * time.
 */
using UnityEngine;

namespace CalnoVex
{
	public class Rotator : MonoBehaviour
	{
		public float rotationSpeed = 55;

		public Vector3 upVec = Vector3.up;

		void Update ()
		{
			transform.Rotate(upVec * Time.deltaTime * rotationSpeed);
		}
	}
}
