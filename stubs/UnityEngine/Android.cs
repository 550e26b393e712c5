// Stand-in for the Unity engine's Android bridge (AndroidJavaObject, AndroidJavaClass,
// AndroidJNIHelper, AndroidJNI), and through it for the device and the analytics SDK that
// FlurryAndroid calls: every static call prints one line with its class, method and arguments,
// and every read of a static field that is not an object one line with its class and field.
// A java.lang.String prints its value and a java.util.HashMap its entries. Calls return nothing.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		private static readonly List<AndroidJavaObject> _handles = new List<AndroidJavaObject> { null };

		private readonly string _className;
		private readonly string _value;
		private readonly IntPtr _handle;
		internal readonly List<KeyValuePair<AndroidJavaObject, AndroidJavaObject>> entries;

		public AndroidJavaObject(string className, params object[] args)
		{
			_className = className;
			if (className == "java.lang.String")
			{
				_value = (string)args[0];
			}
			else if (className == "java.util.HashMap")
			{
				entries = new List<KeyValuePair<AndroidJavaObject, AndroidJavaObject>>();
			}
			_handle = new IntPtr(_handles.Count);
			_handles.Add(this);
		}

		internal static AndroidJavaObject FromHandle(IntPtr handle)
		{
			return _handles[handle.ToInt32()];
		}

		public IntPtr GetRawObject()
		{
			return _handle;
		}

		public IntPtr GetRawClass()
		{
			return _handle;
		}

		public void CallStatic(string methodName, params object[] args)
		{
			Engine.Print("android " + _className + "." + methodName + "(" + string.Join(", ", args.Select(Format)) + ")");
		}

		public T CallStatic<T>(string methodName, params object[] args)
		{
			CallStatic(methodName, args);
			return default(T);
		}

		/// <summary>
		/// A static object field reads as an object named after it. A read of any other field prints
		/// one line with its class and field and reads as zero: its value is the device's.
		/// </summary>
		public T GetStatic<T>(string fieldName)
		{
			if (typeof(T) == typeof(AndroidJavaObject))
			{
				return (T)(object)new AndroidJavaObject(_className + "." + fieldName);
			}
			Engine.Print("android " + _className + "." + fieldName);
			return default(T);
		}

		public void Dispose()
		{
		}

		private static string Format(object arg)
		{
			return arg is string ? "\"" + arg + "\"" : arg is bool ? arg.ToString().ToLower() : Convert.ToString(arg, System.Globalization.CultureInfo.InvariantCulture);
		}

		public override string ToString()
		{
			if (_value != null)
			{
				return Format(_value);
			}
			return entries != null ? "{" + string.Join(", ", entries.Select(e => e.Key + "=" + e.Value)) + "}" : _className;
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className)
		{
		}
	}

	public struct jvalue
	{
		public IntPtr l;
	}

	public static class AndroidJNIHelper
	{
		internal static readonly List<string> methods = new List<string> { null };

		public static IntPtr GetMethodID(IntPtr javaClass, string methodName, string signature)
		{
			methods.Add(methodName);
			return new IntPtr(methods.Count - 1);
		}

		public static jvalue[] CreateJNIArgArray(object[] args)
		{
			return args.Select(a => new jvalue { l = ((AndroidJavaObject)a).GetRawObject() }).ToArray();
		}
	}

	public static class AndroidJNI
	{
		/// <summary>
		/// Only a map's put is known: it stores the pair, replacing the key's earlier value.
		/// </summary>
		public static IntPtr CallObjectMethod(IntPtr obj, IntPtr methodID, jvalue[] args)
		{
			AndroidJavaObject target = AndroidJavaObject.FromHandle(obj);
			if (AndroidJNIHelper.methods[methodID.ToInt32()] != "put" || target.entries == null)
			{
				throw new NotSupportedException("Unknown JNI call " + AndroidJNIHelper.methods[methodID.ToInt32()]);
			}
			AndroidJavaObject key = AndroidJavaObject.FromHandle(args[0].l);
			target.entries.RemoveAll(e => e.Key.ToString() == key.ToString());
			target.entries.Add(new KeyValuePair<AndroidJavaObject, AndroidJavaObject>(key, AndroidJavaObject.FromHandle(args[1].l)));
			return IntPtr.Zero;
		}
	}
}
