/*
 * Plain stand-in for the Unity engine's math types: Vector3, Quaternion (LookRotation's Euler
 * angles), Color, LayerMask, Mathf and Random, with Unity's definitions (Mathf.Sign(0) is 1;
 * SmoothDamp is a critically damped spring that reaches its target).
 */
using System;
using System.Linq;

namespace UnityEngine {
	public struct Vector3 {
		public float x, y, z;

		public Vector3(float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
		public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }
		public static Vector3 up { get { return new Vector3(0f, 1f, 0f); } }
		public static Vector3 down { get { return new Vector3(0f, -1f, 0f); } }
		public static Vector3 left { get { return new Vector3(-1f, 0f, 0f); } }
		public static Vector3 right { get { return new Vector3(1f, 0f, 0f); } }

		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }

		public float this[int i] {
			get { return i == 0 ? x : i == 1 ? y : z; }
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float f) { return new Vector3(a.x * f, a.y * f, a.z * f); }
		public static Vector3 operator *(float f, Vector3 a) { return a * f; }

		public static Vector3 SmoothDamp(Vector3 current, Vector3 target, ref Vector3 velocity, float smoothTime, float maxSpeed, float deltaTime) {
			float vx = velocity.x, vy = velocity.y, vz = velocity.z;
			Vector3 result = new Vector3(
				Mathf.SmoothDamp(current.x, target.x, ref vx, smoothTime, maxSpeed, deltaTime),
				Mathf.SmoothDamp(current.y, target.y, ref vy, smoothTime, maxSpeed, deltaTime),
				Mathf.SmoothDamp(current.z, target.z, ref vz, smoothTime, maxSpeed, deltaTime));
			velocity = new Vector3(vx, vy, vz);
			return result;
		}
	}

	public struct Quaternion {
		public Vector3 eulerAngles;

		// Pitch (x) and yaw (y) in degrees in [0, 360) of a rotation looking along forward: straight
		// up gives a pitch of 270.
		public static Quaternion LookRotation(Vector3 forward) {
			double pitch = -Math.Atan2(forward.y, Math.Sqrt(forward.x * forward.x + forward.z * forward.z));
			double yaw = Math.Atan2(forward.x, forward.z);
			return new Quaternion { eulerAngles = new Vector3(Degrees(pitch), Degrees(yaw), 0f) };
		}

		static float Degrees(double radians) {
			return (float)((radians * 180.0 / Math.PI % 360.0 + 360.0) % 360.0);
		}
	}

	public struct Color {
		public float r, g, b, a;

		public Color(float r, float g, float b, float a = 1f) {
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color black { get { return new Color(0f, 0f, 0f); } }
	}

	public struct LayerMask {
		public int value;

		public static implicit operator LayerMask(int value) {
			return new LayerMask { value = value };
		}
	}

	public static class Mathf {
		public const float PI = (float)Math.PI;
		public const float Deg2Rad = PI / 180f;

		public static float Abs(float f) { return Math.Abs(f); }
		public static float Sign(float f) { return f >= 0f ? 1f : -1f; }
		public static float Sin(float f) { return (float)Math.Sin(f); }
		public static float Cos(float f) { return (float)Math.Cos(f); }
		public static int RoundToInt(float f) { return (int)Math.Round(f); }
		public static float Max(params float[] values) { return values.Max(); }
		public static float Min(params float[] values) { return values.Min(); }
		public static float Clamp(float value, float min, float max) { return value < min ? min : value > max ? max : value; }

		// The exact step of a critically damped spring of angular frequency 2 / smoothTime.
		public static float SmoothDamp(float current, float target, ref float velocity, float smoothTime, float maxSpeed, float deltaTime) {
			double omega = 2.0 / Math.Max(0.0001, smoothTime);
			double maxChange = (double)maxSpeed * smoothTime;
			double change = Math.Clamp((double)current - target, -maxChange, maxChange);
			double decay = Math.Exp(-omega * deltaTime);
			double k = (velocity + omega * change) * deltaTime;
			float result = (float)(target + (change + k) * decay);
			velocity = (float)((velocity - omega * k) * decay);
			if ((target - current > 0f) == (result > target)) {
				result = target;
				velocity = 0f;
			}
			return result;
		}
	}

	public static class Random {
		static System.Random generator = new System.Random(32);

		public static float Range(float min, float max) {
			return min + (float)generator.NextDouble() * (max - min);
		}
	}
}
