// Stand-in for Unity's AndroidJavaObject / AndroidJavaClass (the bridge to Java); not the real
// engine. There is no Java here: calls are handed by class name to the small C# stand-ins in
// AndroidDevices.cs. An unknown class or method logs a line and answers the default value.
using System;
using AndroidDevice;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		public readonly string className;

		protected internal AndroidJavaObject(string className)
		{
			this.className = className;
		}

		public T Call<T>(string methodName, params object[] args)
		{
			return Answer<T>(Devices.Call(this, methodName, args));
		}

		public void CallStatic(string methodName, params object[] args)
		{
			Devices.Call(this, methodName, args);
		}

		public T CallStatic<T>(string methodName, params object[] args)
		{
			return Answer<T>(Devices.Call(this, methodName, args));
		}

		public T GetStatic<T>(string fieldName)
		{
			return Answer<T>(Devices.GetStatic(this, fieldName));
		}

		public void Dispose()
		{
		}

		private static T Answer<T>(object value)
		{
			if (value == null)
				return default(T);
			if (value is T)
				return (T)value;
			return (T)Convert.ChangeType(value, typeof(T));
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className)
		{
		}
	}
}
