/*
 * Pulses this light's alpha between 0.5 and 1 over a two-second period, and sets its range to
 * twice the parent star's burn radius.
 */
using UnityEngine;

public class StarBurnOutline : MonoBehaviour
{
	void Start()
	{
		
	}
	
	void Update()
	{
		Star Star = transform.parent.GetComponent<Star>();
		Color Color = light.color;
		Color.a = Mathf.Lerp(0.5f, 1, Mathf.Sin(Time.time * Mathf.PI * 2 * 0.5f) * 0.5f + 0.5f);
		light.color = Color;
		light.range = Star.Radius * Star.BurnRadiusMultiplier * 2;
	}
}
