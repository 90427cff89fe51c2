// A stand-in for Unity's engine (not Unity's code): the built-in components, meshes and curves.
// Nothing is rendered and no sound plays: lights, renderers and sources keep what they are given,
// Graphics counts the meshes drawn. The camera's projection and the raycast are real.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Light : Behaviour
	{
		public float range = 10, intensity = 1;
		public Color color = Color.white;
	}

	public class AudioSource : Behaviour
	{
		public float maxDistance = 500;
		public bool isPlaying;

		public void Play()
		{
			isPlaying = true;
		}
	}

	public static class AudioListener
	{
		public static float volume = 1;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
	}

	public class TrailRenderer : Renderer
	{
		public float time = 5;
	}

	public class LineRenderer : Renderer
	{
		public Vector3[] positions = new Vector3[0];
		public Color endColor = Color.white;

		public void SetVertexCount(int count) { Array.Resize(ref positions, count); }
		public void SetPosition(int index, Vector3 position) { positions[index] = position; }
		public void SetWidth(float start, float end) { }

		public void SetColors(Color start, Color end)
		{
			endColor = end;
		}
	}

	public class SphereCollider : Component
	{
		public float radius = 0.5f;
	}

	// A perspective camera (field of view 60 degrees) on the whole screen.
	public class Camera : Behaviour
	{
		static readonly float tanHalfFov = (float)Math.Tan(Math.PI / 6);

		public static Camera main { get { return FindObjectOfType<Camera>(); } }

		static float aspect { get { return (float)Screen.width / Screen.height; } }

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float x = local.x / (local.z * tanHalfFov * aspect), y = local.y / (local.z * tanHalfFov);
			return new Vector3((x + 1) * 0.5f * Screen.width, (y + 1) * 0.5f * Screen.height, local.z);
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			float x = position.x / Screen.width * 2 - 1, y = position.y / Screen.height * 2 - 1;
			return new Ray(transform.position, transform.rotation * new Vector3(x * tanHalfFov * aspect, y * tanHalfFov, 1));
		}
	}

	public static class Physics
	{
		// Whether the ray meets a live sphere collider on the masked layers that does not hold its origin.
		public static bool Raycast(Vector3 origin, Vector3 direction, float distance, int layerMask)
		{
			direction = direction.normalized;
			foreach (SphereCollider collider in Object.FindObjectsOfType<SphereCollider>())
			{
				if ((layerMask & (1 << collider.gameObject.layer)) == 0)
				{
					continue;
				}
				Vector3 scale = collider.transform.lossyScale;
				float radius = collider.radius * Mathf.Max(Mathf.Abs(scale.x), Mathf.Max(Mathf.Abs(scale.y), Mathf.Abs(scale.z)));
				Vector3 toCenter = collider.transform.position - origin;
				float along = Vector3.Dot(toCenter, direction), missSquared = toCenter.sqrMagnitude - along * along;
				if (toCenter.sqrMagnitude > radius * radius && along > 0 && missSquared <= radius * radius
					&& along - Mathf.Sqrt(radius * radius - missSquared) <= distance)
				{
					return true;
				}
			}
			return false;
		}
	}

	public class Material : Object
	{
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];

		// Joins the instances' vertices, moved by their matrices, into this mesh.
		public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices)
		{
			List<Vector3> joined = new List<Vector3>();
			foreach (CombineInstance instance in combine)
			{
				foreach (Vector3 vertex in instance.mesh.vertices)
				{
					joined.Add(useMatrices ? instance.transform.MultiplyPoint(vertex) : vertex);
				}
			}
			vertices = joined.ToArray();
		}
	}

	public struct CombineInstance
	{
		public Mesh mesh;
		public Matrix4x4 transform;
	}

	public static class Graphics
	{
		// The meshes drawn in this frame.
		public static int drawn;

		public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer)
		{
			drawn++;
		}
	}

	public struct Keyframe
	{
		internal float time, value;

		public Keyframe(float time, float value)
		{
			this.time = time;
			this.value = value;
		}
	}

	// A curve through its keys, straight between them and flat beyond them.
	public class AnimationCurve
	{
		Keyframe[] keys;

		public AnimationCurve(params Keyframe[] keys)
		{
			this.keys = keys;
		}

		public float Evaluate(float time)
		{
			if (keys.Length == 0)
			{
				return 0;
			}
			int i = Array.FindIndex(keys, k => k.time >= time);
			if (i <= 0)
			{
				return keys[i < 0 ? keys.Length - 1 : 0].value;
			}
			Keyframe a = keys[i - 1], b = keys[i];
			return Mathf.Lerp(a.value, b.value, (time - a.time) / (b.time - a.time));
		}
	}
}
