/*
 * Circle shape whose overlap test compares the squared distance between centers with the squared
 * sum of radii, which avoids a square root; circles that only touch count as intersecting.
 */
using UnityEngine;

public class RXCircle
{
	public Vector2 center;

	public float radius;

	public float radiusSquared;

	public RXCircle(Vector2 center, float radius)
	{
		this.center = center;
		this.radius = radius;
		this.radiusSquared = radius * radius;
	}

	public bool CheckIntersectWithCircle(RXCircle circle)
	{
		Vector2 offset = circle.center - this.center;
		float reachSquared = (circle.radius + this.radius) * (circle.radius + this.radius);
		return offset.sqrMagnitude <= reachSquared;
	}
}
