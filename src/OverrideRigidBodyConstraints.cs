/*
 * Each frame, rebuilds the attached rigidbody's constraint mask from two sets of per-axis flags
 * edited in the inspector and writes it back, so these flags replace any constraints set
 * elsewhere.
 */
using UnityEngine;

public class OverrideRigidBodyConstraints : MonoBehaviour {

	[System.Serializable]
	public class FreezeAxes
	{
		public bool x;
		public bool y;
		public bool z;
	}

	public FreezeAxes freezePosition = new FreezeAxes();
	public FreezeAxes freezeRotation = new FreezeAxes();

	// Update is called once per frame
	void Update () {
		if( rigidbody != null )
		{
			// Starting from None means an axis whose flag is cleared becomes unfrozen again on the
			// next frame.
			var constraints = RigidbodyConstraints.None;
			
			if( freezePosition.x )
			{
				constraints |= RigidbodyConstraints.FreezePositionX;
			}
			if( freezePosition.y )
			{
				constraints |= RigidbodyConstraints.FreezePositionY;
			}
			if( freezePosition.z )
			{
				constraints |= RigidbodyConstraints.FreezePositionZ;
			}
			
			if( freezeRotation.x )
			{
				constraints |= RigidbodyConstraints.FreezeRotationX;
			}
			if( freezeRotation.y )
			{
				constraints |= RigidbodyConstraints.FreezeRotationY;
			}
			if( freezeRotation.z )
			{
				constraints |= RigidbodyConstraints.FreezeRotationZ;
			}

			rigidbody.constraints = constraints;
		}
	}
}
