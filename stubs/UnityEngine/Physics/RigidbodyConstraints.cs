// Stand-in for UnityEngine.RigidbodyConstraints and UnityEngine.ForceMode (Unity 4): flags freezing a
// rigidbody's movement or rotation per axis, and how AddForce/AddTorque treat their argument.
using System;

namespace UnityEngine
{
    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2,
        FreezePositionY = 4,
        FreezePositionZ = 8,
        FreezeRotationX = 16,
        FreezeRotationY = 32,
        FreezeRotationZ = 64,
        FreezePosition = 14,
        FreezeRotation = 112,
        FreezeAll = 126
    }

    public enum ForceMode
    {
        // A force in newtons: velocity changes by force / mass × the step's time.
        Force = 0,
        // Velocity changes at once by force / mass.
        Impulse = 1,
        // Velocity changes at once by the given amount, whatever the mass.
        VelocityChange = 2,
        // An acceleration: velocity changes by it × the step's time, whatever the mass.
        Acceleration = 5
    }
}
