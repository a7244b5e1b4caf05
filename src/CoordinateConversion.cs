using System;
using UnityEngine;

/// <summary>
/// 经纬度坐标: a point on the earth in degrees.
/// </summary>
public class LatLng
{
    public double latitude;
    public double longitude;

    public LatLng(double latitude, double longitude)
    {
        this.latitude = latitude;
        this.longitude = longitude;
    }
}

/// <summary>
/// 坐标转换: degrees and radians, the Miller projection, distances between two points in metres,
/// and a target point's offset from an origin on the ground plane (x east, z north, in metres).
/// </summary>
public class CoordinateConversion
{
    /// <summary>Mean earth radius in metres.</summary>
    public const double EARTH_RADIUS = 6371008.8;

    public static double degreeToRadian(double degree)
    {
        // rad = deg * π / 180
        return degree * Math.PI / 180.0;
    }

    public static double radianToDegree(double radian)
    {
        // deg = rad * 180 / π
        return radian * 180.0 / Math.PI;
    }

    /// <summary>
    /// The Miller projection of a point: {x, y} in metres.
    /// </summary>
    public static double[] MillierConvertion(double lat, double lon)
    {
        // x = R·λ
        double x = EARTH_RADIUS * degreeToRadian(lon);
        // y = 1.25·R·ln(tan(π/4 + 0.4·φ))
        double y = 1.25 * EARTH_RADIUS * Math.Log(Math.Tan(Math.PI / 4 + 0.4 * degreeToRadian(lat)));
        return new double[] { x, y };
    }

    /// <summary>
    /// The great-circle distance between two points in metres.
    /// </summary>
    public static double calculateLineDistance(LatLng a, LatLng b)
    {
        double p1 = degreeToRadian(a.latitude), p2 = degreeToRadian(b.latitude);
        double dp = p2 - p1, dl = degreeToRadian(b.longitude - a.longitude);
        // haversine: h = sin²(Δφ/2) + cos φ1·cos φ2·sin²(Δλ/2), d = 2R·asin(√h)
        double h = Math.Sin(dp / 2) * Math.Sin(dp / 2) + Math.Cos(p1) * Math.Cos(p2) * Math.Sin(dl / 2) * Math.Sin(dl / 2);
        return 2 * EARTH_RADIUS * Math.Asin(Math.Min(1.0, Math.Sqrt(h)));
    }

    /// <summary>
    /// Offset by the flat-earth (equirectangular) approximation around the origin.
    /// </summary>
    public static Vector3 desPointXY1(LatLng origin, LatLng b)
    {
        // x = R·Δλ·cos φ0, z = R·Δφ
        double x = EARTH_RADIUS * degreeToRadian(b.longitude - origin.longitude) * Math.Cos(degreeToRadian(origin.latitude));
        double z = EARTH_RADIUS * degreeToRadian(b.latitude - origin.latitude);
        return new Vector3((float)x, 0, (float)z);
    }

    /// <summary>
    /// Offset as the difference of the two points' Miller projections.
    /// </summary>
    public static Vector3 get2DPoint(LatLng origin, LatLng b)
    {
        double[] o = MillierConvertion(origin.latitude, origin.longitude);
        double[] p = MillierConvertion(b.latitude, b.longitude);
        // (x, z) = projected(b) − projected(origin)
        return new Vector3((float)(p[0] - o[0]), 0, (float)(p[1] - o[1]));
    }

    /// <summary>
    /// Offset from the great-circle distance and the initial bearing (arc) from the origin.
    /// </summary>
    public static Vector3 get2DPointAndArc(LatLng origin, LatLng b)
    {
        double d = calculateLineDistance(origin, b);
        double p1 = degreeToRadian(origin.latitude), p2 = degreeToRadian(b.latitude);
        double dl = degreeToRadian(b.longitude - origin.longitude);
        // θ = atan2(sin Δλ·cos φ2, cos φ1·sin φ2 − sin φ1·cos φ2·cos Δλ), clockwise from north
        double bearing = Math.Atan2(Math.Sin(dl) * Math.Cos(p2), Math.Cos(p1) * Math.Sin(p2) - Math.Sin(p1) * Math.Cos(p2) * Math.Cos(dl));
        // (x, z) = (d·sin θ, d·cos θ)
        return new Vector3((float)(d * Math.Sin(bearing)), 0, (float)(d * Math.Cos(bearing)));
    }

    /// <summary>
    /// Offset measured along each axis: the great-circle distances along the origin's parallel and
    /// meridian, signed by direction.
    /// </summary>
    public static Vector3 getTest(LatLng origin, LatLng b)
    {
        // x = ±d(origin, (φ0, λb)), z = ±d(origin, (φb, λ0))
        double x = calculateLineDistance(origin, new LatLng(origin.latitude, b.longitude)) * Math.Sign(b.longitude - origin.longitude);
        double z = calculateLineDistance(origin, new LatLng(b.latitude, origin.longitude)) * Math.Sign(b.latitude - origin.latitude);
        return new Vector3((float)x, 0, (float)z);
    }
}
