/*
 * Turns this object to face Target every frame, and leaves the rotation unchanged when there is no
 * target.
 */
using UnityEngine;

public class Tracker : MonoBehaviour
{
	public Transform Target;
	
	void Start()
	{
		
	}
	
	void Update()
	{
		if (Target == null)
		{
			return;
		}
		Vector3 Direction = Target.position - transform.position;
		// LookRotation needs a nonzero direction, so the rotation is kept when the object sits on
		// its target.
		if (Direction.sqrMagnitude > float.Epsilon)
		{
			transform.rotation = Quaternion.LookRotation(Direction);
		}
	}
}
