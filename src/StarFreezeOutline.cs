/*
 * Sets this light's range to twice the freeze radius of the Star on its parent, every frame.
 */
using UnityEngine;

public class StarFreezeOutline : MonoBehaviour
{
	void Start()
	{
		
	}
	
	void Update()
	{
		Star Star = transform.parent.GetComponent<Star>();
		light.range = Star.Radius * Star.FreezeRadiusMultiplier * 2;
	}
}
