// Stand-in for Unity's Android bridge: each call goes to the log and is answered as by a device where nothing is
// activated and nothing is bought (false, 0, null, ""), and only the apps that the host installs are installed.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		readonly string className;

		/// <summary>The ids of the apps installed on the device, as the host sets them.</summary>
		public static readonly HashSet<string> InstalledApps = new HashSet<string>();

		public AndroidJavaObject(string className, params object[] args)
		{
			this.className = className;
			Host.Log("android: new " + className + Args(args));
		}

		static string Args(object[] args)
		{
			return "(" + string.Join(", ", Array.ConvertAll(args ?? new object[0], a => a is Array arr ? "[" + string.Join(", ", (object[])ToObjects(arr)) + "]" : Convert.ToString(a))) + ")";
		}

		static object[] ToObjects(Array arr) { var o = new object[arr.Length]; arr.CopyTo(o, 0); return o; }

		AndroidJavaObject(string className, bool quiet) { this.className = className; }

		// A Java object asked for (such as the current activity) is there; everything else is the type's blank value.
		static T Answer<T>(string name)
		{
			if (typeof(T) == typeof(string)) return (T)(object)"";
			if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(name, true);
			return default(T);
		}

		public void Call(string methodName, params object[] args)
		{
			Host.Log("android: " + className + "." + methodName + Args(args));
			// A store page or another app opens: the player leaves the app and comes back.
			if (methodName.StartsWith("openAppIn") || methodName.StartsWith("startAnotherApp")) Host.LeaveAndReturn();
		}
		public T Call<T>(string methodName, params object[] args)
		{
			Call(methodName, args);
			if (methodName == "isInstalled") return (T)(object)InstalledApps.Contains((string)args[0]);
			if (methodName == "getNumberOfInstalledApps") return (T)(object)((string[])args[0]).Count(InstalledApps.Contains);
			return Answer<T>(methodName);
		}
		public void CallStatic(string methodName, params object[] args) { Host.Log("android: " + className + "." + methodName + Args(args)); }
		public T CallStatic<T>(string methodName, params object[] args) { CallStatic(methodName, args); return Answer<T>(methodName); }
		public T Get<T>(string fieldName) { Host.Log("android: " + className + "." + fieldName); return Answer<T>(fieldName); }
		public T GetStatic<T>(string fieldName) { Host.Log("android: " + className + "." + fieldName); return Answer<T>(fieldName); }

		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
