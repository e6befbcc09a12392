/*
 * Turns a Direction into an angle in 90-degree steps, and from that into a world yaw rotation or a
 * negated Z rotation for UI. It also swaps Direction.Random for a random direction.
 */
using UnityEngine;

public static class DirectionExtensions
{
    public static Quaternion ToWorldRotation(this Direction direction)
    {
        return Quaternion.Euler(new Vector3(0, direction.ToAngle()));
    }

    public static Quaternion ToUIRotation(this Direction direction)
    {
        return Quaternion.Euler(0, 0, -direction.ToAngle());
    }

    public static float ToAngle(this Direction direction)
    {
        // For example, enum value 3 gives 270 degrees.
        return (int) direction * 90f;
    }

    public static Direction GenerateIfRandom(this Direction direction)
    {
        return direction.GenerateIfRandom(new System.Random());
    }

    public static Direction GenerateIfRandom(this Direction direction, System.Random random)
    {
        // Next(4) yields 0 to 3, so only the first four enum values can come out.
        return direction == Direction.Random ? (Direction) random.Next(4) : direction;
    }
}
