// Stands in for Unity's engine: UnityEngine.AndroidJavaObject/Class; off Android every call fails as it does in Unity.
using System;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		public AndroidJavaObject(string className, params object[] args) { throw NotAndroid(); }

		static Exception NotAndroid() { return new Exception("AndroidJavaObject: Java calls are only available on Android."); }

		public void Call(string methodName, params object[] args) { throw NotAndroid(); }
		public ReturnType Call<ReturnType>(string methodName, params object[] args) { throw NotAndroid(); }
		public FieldType Get<FieldType>(string fieldName) { throw NotAndroid(); }
		public FieldType GetStatic<FieldType>(string fieldName) { throw NotAndroid(); }

		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
