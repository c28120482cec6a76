// Stand-in for the game engine (not the engine itself): objects, components, behaviours and
// transforms with parents, with only what the game's scripts and the host's part use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Objects join Engine.objects when built and leave it when destroyed, and Instantiate copies a
	/// whole tree by reflection, remapping references that point inside it.
	/// </summary>
	public class Object
	{
		string objectName;
		internal bool destroyed;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		// A destroyed object compares equal to null and converts to false, as in the engine.
		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public static bool operator ==(Object a, Object b) { return IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }

		/// <summary>
		/// Only a GameObject can be copied here, since the cast throws for anything else, while
		/// Unity also instantiates a component by copying its GameObject.
		/// </summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject copy = GameObject.Clone((GameObject)original);
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			return copy;
		}

		// The object goes at the end of the frame, as in the engine.
		public static void Destroy(Object obj) { if (obj) Engine.doomed.Add(obj); }

		internal virtual void OnDestroy() { destroyed = true; }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		public Type type;
		public RequireComponent(Type requiredComponent) { type = requiredComponent; }
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		// A template for Instantiate that the host builds: kept out of the frame loop and physics.
		public bool isPrefab;

		public GameObject(string name)
		{
			this.name = name;
			Attach(new Transform());
			Engine.objects.Add(this);
		}

		public Transform transform { get { return (Transform)components[0]; } }
		internal bool IsLive { get { return !destroyed && !transform.root.gameObject.isPrefab; } }

		public Component AddComponent(Type type)
		{
			Component c = Attach((Component)Activator.CreateInstance(type));
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (!GetComponent(req.type)) AddComponent(req.type);
			return c;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (type.IsInstanceOfType(c)) return c;
			return null;
		}

		public void SendMessage(string methodName) { Engine.Send(this, methodName); }
		public void SendMessage(string methodName, object value) { Engine.Send(this, methodName, value); }

		Component Attach(Component c)
		{
			c.go = this;
			components.Add(c);
			return c;
		}

		internal override void OnDestroy()
		{
			foreach (Transform child in transform.children.ToArray()) child.gameObject.OnDestroy();
			if (transform.parent) transform.parent.children.Remove(transform);
			foreach (Component c in components) c.destroyed = true;
			destroyed = true;
			Engine.objects.Remove(this);
		}

		// Copies the object, its children and their components; references inside the copied tree
		// point to the copies.
		internal static GameObject Clone(GameObject original)
		{
			var map = new Dictionary<Object, Object>();
			GameObject copy = CopyTree(original, null, map);
			foreach (var pair in map)
				if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
			copy.name = original.name + "(Clone)";
			return copy;
		}

		static GameObject CopyTree(GameObject o, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject c = new GameObject(o.name);
			map[o] = c;
			map[o.transform] = c.transform;
			if (parent) c.transform.SetParentLocal(parent);
			c.transform.localPos = o.transform.localPos;
			c.transform.localRot = o.transform.localRot;
			c.transform.localScale = o.transform.localScale;
			foreach (Component comp in o.components)
				if (!(comp is Transform)) map[comp] = c.Attach((Component)Activator.CreateInstance(comp.GetType()));
			foreach (Transform child in o.transform.children) CopyTree(child.gameObject, c.transform, map);
			return c;
		}

		/// <summary>
		/// Copies value, string and engine-object fields and arrays of these, private ones too,
		/// while a List or other class field keeps what the new instance was built with; Unity
		/// instead copies serialized lists and skips private fields not marked for serialization.
		/// </summary>
		static void CopyFields(object from, object to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					object v = f.GetValue(from);
					if (v is Array a && Copyable(a.GetType().GetElementType()))
					{
						Array copy = (Array)a.Clone();
						for (int i = 0; i < copy.Length; i++) copy.SetValue(Mapped(copy.GetValue(i), map), i);
						f.SetValue(to, copy);
					}
					else if (Copyable(f.FieldType))
						f.SetValue(to, Mapped(v, map));
				}
		}

		static bool Copyable(Type t) { return t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t); }

		static object Mapped(object v, Dictionary<Object, Object> map)
		{
			Object o = v as Object;
			return !ReferenceEquals(o, null) && map.ContainsKey(o) ? map[o] : v;
		}
	}

	public class Component : Object
	{
		internal GameObject go;

		public override string name { get { return go.name; } set { go.name = value; } }
		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public Rigidbody rigidbody { get { return (Rigidbody)GetComponent(typeof(Rigidbody)); } }
		public Collider collider { get { return (Collider)GetComponent(typeof(Collider)); } }
		public Animation animation { get { return (Animation)GetComponent(typeof(Animation)); } }

		public Component GetComponent(Type type) { return go.GetComponent(type); }

		internal override void OnDestroy()
		{
			base.OnDestroy();
			go.components.Remove(this);
		}
	}

	public class MonoBehaviour : Component
	{
		internal bool started;

		// Runs the routine at once up to its first yield; the frame loop resumes it.
		public void StartCoroutine(IEnumerator routine) { Engine.StartCoroutine(this, routine); }
	}

	public class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class Transform : Component
	{
		internal Vector3 localPos;
		internal Quaternion localRot = Quaternion.identity;
		public Vector3 localScale = Vector3.one;
		Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();

		// Setting the parent keeps the world position and rotation; children then follow it.
		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				Vector3 p = position;
				Quaternion r = rotation;
				SetParentLocal(value);
				position = p;
				rotation = r;
			}
		}

		internal void SetParentLocal(Transform value)
		{
			if (!ReferenceEquals(parentTransform, null)) parentTransform.children.Remove(this);
			parentTransform = value;
			if (!ReferenceEquals(value, null)) value.children.Add(this);
		}

		internal Transform root { get { return parentTransform ? parentTransform.root : this; } }

		public Vector3 position
		{
			get { return parentTransform ? parentTransform.position + parentTransform.rotation * Vector3.Scale(parentTransform.lossyScale, localPos) : localPos; }
			set
			{
				if (!parentTransform) { localPos = value; return; }
				Vector3 local = Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position);
				Vector3 s = parentTransform.lossyScale;
				localPos = new Vector3(s.x == 0 ? 0 : local.x / s.x, s.y == 0 ? 0 : local.y / s.y, s.z == 0 ? 0 : local.z / s.z);
			}
		}

		public Quaternion rotation
		{
			get { return parentTransform ? parentTransform.rotation * localRot : localRot; }
			set { localRot = parentTransform ? Quaternion.Inverse(parentTransform.rotation) * value : value; }
		}

		public Vector3 lossyScale { get { return parentTransform ? Vector3.Scale(parentTransform.lossyScale, localScale) : localScale; } }

		// Finds a descendant by child names, as in "a/b/c".
		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				t = t.children.Find(c => c.name == part);
				if (!t) return null;
			}
			return t;
		}

		public Vector3 TransformDirection(Vector3 direction) { return rotation * direction; }
		public Vector3 InverseTransformDirection(Vector3 direction) { return Quaternion.Inverse(rotation) * direction; }
		public void Rotate(Vector3 eulerAngles) { localRot = localRot * Quaternion.Euler(eulerAngles); }
	}
}
