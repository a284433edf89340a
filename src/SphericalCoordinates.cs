using UnityEngine;

/// <summary>
/// Spherical coordinates (radius, polar angle, elevation) of a point, kept within the given ranges.
/// </summary>
public class SphericalCoordinates
{
	public float radius;
	public float polar;
	public float elevation;

	private float minRadius, maxRadius, minPolar, maxPolar, minElevation, maxElevation;

	public SphericalCoordinates(Vector3 cartesian, float minRadius, float maxRadius, float minPolar, float maxPolar, float minElevation, float maxElevation)
	{
		this.minRadius = minRadius;
		this.maxRadius = maxRadius;
		this.minPolar = minPolar;
		this.maxPolar = maxPolar;
		this.minElevation = minElevation;
		this.maxElevation = maxElevation;

		float length = cartesian.magnitude;
		radius = Mathf.Clamp(length, minRadius, maxRadius);
		// Angle in the horizontal x-z plane from +x toward +z, wrapped into the polar range.
		polar = minPolar + Mathf.Repeat(Mathf.Atan2(cartesian.z, cartesian.x) - minPolar, maxPolar - minPolar);
		// Angle above the horizontal plane.
		elevation = Mathf.Clamp(Mathf.Asin(cartesian.y / length), minElevation, maxElevation);
	}

	/// <summary>
	/// The spherical coordinates of a point given relative to the origin, under the same ranges.
	/// </summary>
	public SphericalCoordinates FromCartesian(Vector3 cartesian)
	{
		return new SphericalCoordinates(cartesian, minRadius, maxRadius, minPolar, maxPolar, minElevation, maxElevation);
	}
}
