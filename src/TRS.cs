/*
 * Bundles position, rotation and scale so a whole transform can be keyed and blended as one value;
 * Lerp and Slerp blend each part separately with Unity's matching helpers.
 */
using UnityEngine;

public struct TRS
{
    public Vector3 Position;
    public Quaternion Rotation;
    public Vector3 Scale;

    public TRS(Vector3 position, Quaternion rotation, Vector3 scale)
    {
        this.Position = position;
        this.Rotation = rotation;
        this.Scale = scale;
    }

    public static TRS Lerp(TRS from, TRS to, float progress)
        => new TRS(Vector3.Lerp(from.Position, to.Position, progress),
                   Quaternion.Lerp(from.Rotation, to.Rotation, progress),
                   Vector3.Lerp(from.Scale, to.Scale, progress));

    /// <summary>
    /// Vector3.Slerp treats position and scale as vectors from the origin and blends their
    /// direction and length, so positions follow an arc rather than a straight line.
    /// </summary>
    public static TRS Slerp(TRS from, TRS to, float progress)
        => new TRS(Vector3.Slerp(from.Position, to.Position, progress),
                   Quaternion.Slerp(from.Rotation, to.Rotation, progress),
                   Vector3.Slerp(from.Scale, to.Scale, progress));
}
