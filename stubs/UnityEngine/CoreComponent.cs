// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour (invokes, coroutines); not the real library.
using System;
using System.Collections;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject go;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go?.transform; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }

		public override string name {
			get { return go != null ? go.name : base.name; }
			set { if (go != null) go.name = value; else base.name = value; }
		}

		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public Component GetComponent(Type type) { return go.GetComponent(type); }
		public Component GetComponent(string type) { return go.GetComponent(type); }
		public T[] GetComponents<T>() { return go.GetComponents<T>(); }
		/// <summary>
		/// Unity's GetComponentInParent and GetComponentsInParent are not provided by this stub.
		/// </summary>
		public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return go.GetComponentsInChildren<T>(includeInactive); }
	}

	public class Behaviour : Component
	{
		internal bool enabledField = true;

		public bool enabled {
			get { return enabledField; }
			set {
				if (enabledField == value) return;
				enabledField = value;
				if (this is MonoBehaviour mb) Engine.EnabledChanged(mb);
			}
		}

		public bool isActiveAndEnabled { get { return enabledField && go != null && go.activeInHierarchy; } }
	}

	/// <summary>Script base: the engine calls its messages by name (see Engine.Frame).</summary>
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started, onEnableSent, deferred;

		public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time, -1f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.AddInvoke(this, methodName, time, repeatRate); }
		public void CancelInvoke() { Engine.CancelInvoke(this, null); }
		public void CancelInvoke(string methodName) { Engine.CancelInvoke(this, methodName); }

		public Coroutine StartCoroutine(IEnumerator routine) { return Coroutine.Start(this, routine, null); }
		public Coroutine StartCoroutine(string methodName) { return Coroutine.StartByName(this, methodName, false, null); }
		public Coroutine StartCoroutine(string methodName, object value) { return Coroutine.StartByName(this, methodName, true, value); }
		/// <summary>
		/// Unlike Unity, there is no StopCoroutine(IEnumerator) overload here, so a routine started
		/// from an IEnumerator stops only through its returned Coroutine or StopAllCoroutines.
		/// </summary>
		public void StopCoroutine(string methodName) { Coroutine.StopByName(this, methodName); }
		public void StopCoroutine(Coroutine routine) { Coroutine.Stop(this, c => c == routine); }
		public void StopAllCoroutines() { Coroutine.Stop(this, c => true); }

		public static void print(object message) { Debug.Log(message); }
	}
}
