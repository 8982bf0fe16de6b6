// Stand-in for the Unity engine's physics, camera, renderer and audio components, written for these
// scripts (not Unity's code): sphere colliders only, no motion from forces, no drawing, no sound output.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class Collider : Component {
		/// <summary>
		/// The Rigidbody on this object or its nearest parent, else null.
		/// </summary>
		public Rigidbody attachedRigidbody {
			get {
				for (Transform t = transform; t != null; t = t.parent) {
					if (t.GetComponent<Rigidbody>() is Rigidbody rb) { return rb; }
				}
				return null;
			}
		}
	}

	public class SphereCollider : Collider {
		public Vector3 center;
		public float radius = 0.5f;

		internal Vector3 worldCenter { get { return transform.TransformPoint(center); } }
	}

	public enum ForceMode { Impulse = 1 }

	/// <summary>
	/// Keeps its velocity; nothing moves it.
	/// </summary>
	public class Rigidbody : Component {
		public float mass = 1;
		public Vector3 velocity;

		public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode) { velocity += force / mass; }
	}

	public struct RaycastHit {
		public Vector3 point;
		public Vector3 normal;
		public Collider collider;
	}

	public static class Physics {
		static List<SphereCollider> Colliders(int layerMask) {
			return GameObject.Live().Where(g => (layerMask & 1 << g.layer) != 0).SelectMany(g => g.components.OfType<SphereCollider>()).ToList();
		}

		/// <summary>
		/// The nearest collider that the ray enters within maxDistance.
		/// </summary>
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) {
			hitInfo = new RaycastHit();
			Vector3 d = direction.normalized;
			foreach (SphereCollider c in Colliders(layerMask)) {
				Vector3 o = origin - c.worldCenter;
				float b = Vector3.Dot(o, d), disc = b * b - Vector3.Dot(o, o) + c.radius * c.radius, t = -b - MathF.Sqrt(disc);
				if (disc < 0 || t < 0 || t > maxDistance) { continue; }
				maxDistance = t;
				hitInfo.point = origin + d * t;
				hitInfo.normal = (hitInfo.point - c.worldCenter).normalized;
				hitInfo.collider = c;
			}
			return hitInfo.collider != null;
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask) {
			return Colliders(layerMask).Where(c => Vector3.Distance(c.worldCenter, position) <= radius + c.radius).ToArray();
		}
	}

	public class Camera : Behaviour {
		public float fieldOfView = 60;

		/// <summary>
		/// Pixels from the bottom-left of the screen; z is the depth in front of the camera.
		/// </summary>
		public Vector3 WorldToScreenPoint(Vector3 position) {
			Vector3 p = transform.InverseTransformDirection(position - transform.position);
			float scale = Screen.height / 2f / MathF.Tan(fieldOfView * Mathf.Deg2Rad / 2) / p.z;
			return new Vector3(Screen.width / 2f + p.x * scale, Screen.height / 2f + p.y * scale, p.z);
		}
	}

	public class Material {
		public Color color;
	}

	public class Renderer : Component {
		public Material[] materials = { new Material() };
		public Material material { get { return materials[0]; } }
	}

	public class AudioClip : Object {
	}

	/// <summary>
	/// Plays nothing aloud; the clip played last stays in played.
	/// </summary>
	public class AudioSource : Behaviour {
		public AudioClip clip;
		public bool mute;
		public AudioClip played;

		public void Play() { played = clip; }
		public void PlayOneShot(AudioClip clip, float volumeScale = 1) { played = clip; }
	}
}
