// Stand-in for Unity's Android bridge, AndroidJavaObject and AndroidJavaClass: no Java here; calls are logged, push registration answers a new id, the billing calls answer "not paid" to EclipseLibManager.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class AndroidJavaObject
	{
		// Every call made on the bridge, as "class-or-object.method(arg, ...)".
		public static readonly List<string> Log = new List<string>();
		// The object the Java side sends its results to (UnitySendMessage).
		const string Receiver = "EclipseLibManager";
		static readonly Dictionary<string, AndroidJavaObject> statics = new Dictionary<string, AndroidJavaObject>();
		static bool paidForTest;
		static int orders;

		readonly string name;

		public AndroidJavaObject(string className, params object[] args)
		{
			name = className;
			Record("new " + className, args);
		}

		protected AndroidJavaObject(string name, bool quiet) { this.name = name; }

		public override string ToString() { return name; }

		public void Call(string methodName, params object[] args)
		{
			Record(name + "." + methodName, args);
			if (methodName == "InAppInit_U")
			{
				Answer("InAppInitResult_J", "0");
				Answer("queryInventoryFinished", "");
			}
			else if (methodName == "requestRegisterApp") Answer("setRegId", "push-" + System.Guid.NewGuid().ToString("N"));
			else if (methodName == "InAppBuyItem_U")
			{
				if (!paidForTest)
				{
					Answer("InAppBuyItemResult_J", "-1005");
					return;
				}
				orders++;
				Answer("InAppBuyItemResult_J", "0");
				Answer("InAppConsumeResult_J", JsonFx.Json.JsonWriter.Serialize(new Dictionary<string, object> {
					{ "Result", 0 }, { "OrderId", "GPA.test-" + orders }, { "Sku", args[0] }, { "purchaseData", "" },
					{ "token", "token-" + orders }, { "signature", "" }, { "payload", args[1] } }));
			}
		}

		public T Call<T>(string methodName, params object[] args)
		{
			Record(name + "." + methodName, args);
			return Result<T>(name + "." + methodName + "()");
		}

		public T CallStatic<T>(string methodName, params object[] args) { return Call<T>(methodName, args); }

		// A static field's value is not known here: a string field reads as its own name, an object field is one object for good.
		public T GetStatic<T>(string fieldName)
		{
			string field = name + "." + fieldName;
			if (typeof(T) == typeof(string)) return (T)(object)field;
			if (typeof(T) != typeof(AndroidJavaObject)) return default(T);
			if (!statics.ContainsKey(field)) statics[field] = new AndroidJavaObject(field, true);
			return (T)(object)statics[field];
		}

		static T Result<T>(string what)
		{
			return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(what, true) : default(T);
		}

		static void Record(string call, object[] args)
		{
			Log.Add(call + "(" + string.Join(", ", args.Select(a => a == null ? "null" : a.ToString())) + ")");
		}

		static void Answer(string method, string arg)
		{
			GameObject receiver = GameObject.Find(Receiver);
			if (receiver != null) receiver.SendMessage(method, arg);
		}

		// Test-only: whether purchases from now on are paid.
		public static void SetPaidForTest(bool paid) { paidForTest = paid; }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className, true) { }
	}
}
