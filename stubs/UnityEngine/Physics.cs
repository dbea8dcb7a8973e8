// A plain stand-in for the Unity engine: vectors, rigidbodies, collisions, input and random numbers,
// with only what the scripts and the example call. No physics: the host moves bodies and reports
// collisions itself.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public float magnitude => MathF.Sqrt(x * x + y * y + z * z);

        public override string ToString() => FormattableString.Invariant($"({x:F2}, {y:F2}, {z:F2})");
    }

    public struct Quaternion
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        /// <summary>
        /// Rotates z degrees around z, then x around x, then y around y.
        /// </summary>
        public static Quaternion Euler(float x, float y, float z)
        {
            float half = MathF.PI / 360;
            float sx = MathF.Sin(x * half), cx = MathF.Cos(x * half);
            float sy = MathF.Sin(y * half), cy = MathF.Cos(y * half);
            float sz = MathF.Sin(z * half), cz = MathF.Cos(z * half);
            return new Quaternion(cy * sx * cz + sy * cx * sz, sy * cx * cz - cy * sx * sz,
                cy * cx * sz - sy * sx * cz, cy * cx * cz + sy * sx * sz);
        }
    }

    public static class Time
    {
        public static float fixedDeltaTime = 0.02f;
    }

    [Flags]
    public enum RigidbodyConstraints
    {
        FreezePositionZ = 8,
        FreezeRotationX = 16,
        FreezeRotationY = 32,
        FreezeRotationZ = 64,
        FreezeRotation = FreezeRotationX | FreezeRotationY | FreezeRotationZ,
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public RigidbodyConstraints constraints;

        public Vector3 position
        {
            get => gameObject.transform.position;
            set => gameObject.transform.position = value;
        }

        public Quaternion rotation
        {
            get => gameObject.transform.rotation;
            set => gameObject.transform.rotation = value;
        }

        /// <summary>
        /// A force on a mass of 1 for one physics step.
        /// </summary>
        public void AddForce(float x, float y, float z)
        {
            velocity = new Vector3(velocity.x + x * Time.fixedDeltaTime, velocity.y + y * Time.fixedDeltaTime,
                velocity.z + z * Time.fixedDeltaTime);
        }

        public void AddForce(Vector3 force) => AddForce(force.x, force.y, force.z);

        public void MovePosition(Vector3 position) => this.position = position;
    }

    public class Collision
    {
        public Collision(GameObject gameObject, Vector3 relativeVelocity)
        {
            this.gameObject = gameObject;
            this.relativeVelocity = relativeVelocity;
        }

        public GameObject gameObject { get; }
        public Transform transform => gameObject.transform;
        public Vector3 relativeVelocity { get; }
    }

    public static class Input
    {
        /// <summary>
        /// Set by the host: each axis's value and the buttons held down.
        /// </summary>
        public static readonly Dictionary<string, float> Axes = new Dictionary<string, float>();
        public static readonly HashSet<string> Held = new HashSet<string>();

        public static float GetAxis(string axisName) => Axes.GetValueOrDefault(axisName);

        public static bool GetButton(string buttonName) => Held.Contains(buttonName);
    }

    public static class Random
    {
        private static readonly System.Random Generator = new System.Random();

        /// <summary>
        /// From min up to but not including max.
        /// </summary>
        public static int Range(int min, int max) => Generator.Next(min, max);

        /// <summary>
        /// From min to max, both included.
        /// </summary>
        public static float Range(float min, float max) =>
            min + (max - min) * Generator.Next(int.MaxValue) / (int.MaxValue - 1f);
    }
}
