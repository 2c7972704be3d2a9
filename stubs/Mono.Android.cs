// Stand-in for the .NET for Android runtime (Mono.Android, Java.Interop) off a device: a desktop JVM in-process, through JNI.
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using Android.Runtime;
using Java.Interop;
using static Android.Runtime.JNIEnv;

namespace Android.Runtime {
	public class RegisterAttribute : Attribute {
		/// <summary>
		/// The names are dropped in this stub; in .NET for Android the constructor's name,
		/// signature and connector are kept as the attribute's Name, Signature and Connector
		/// properties.
		/// </summary>
		public RegisterAttribute (params string [] names) {}
		public bool DoNotGenerateAcw { get; set; }
	}

	public enum JniHandleOwnership { DoNotTransfer, TransferLocalRef }

	public class XAPeerMembers : JniPeerMembers {
		public XAPeerMembers (string name, Type type) : base (name, type) {}
	}

	public static unsafe class JNIEnv {
		static readonly nint vm = Start ();

		static nint Start ()
		{
			var home = Environment.GetEnvironmentVariable ("JAVA_HOME") ?? "/usr/lib/jvm/default-java";
			var create = (delegate* unmanaged<nint*, nint*, long*, int>) NativeLibrary.GetExport (NativeLibrary.Load (home + "/lib/server/libjvm.so"), "JNI_CreateJavaVM");
			fixed (byte* path = Utf8 ("-Djava.class.path=" + string.Join (":", System.IO.Directory.GetFiles (AppContext.BaseDirectory, "*.jar")))) {
				var option = stackalloc [] { (nint) path, 0 };
				// JavaVMInitArgs: version 1.8, one option, the options.
				var args = stackalloc [] { 0x1_0001_0008, (long) option, 0 };
				nint jvm, env;
				create (&jvm, &env, args);
				return jvm;
			}
		}

		internal static byte [] Utf8 (string text) => System.Text.Encoding.UTF8.GetBytes (text + "\0");

		// Attaches this thread (JavaVM entry 4), calls JNIEnv entry n, throws any pending Java exception.
		internal static nint Call (int n, nint a = 0, nint b = 0, nint c = 0, nint d = 0)
		{
			nint env;
			((delegate* unmanaged<nint, nint*, nint, int>) (*(nint**) vm) [4]) (vm, &env, 0);
			nint result = ((delegate* unmanaged<nint, nint, nint, nint, nint, nint>) (*(nint**) env) [n]) (env, a, b, c, d);
			nint error = n == 15 ? 0 : Call (15);
			if (error != 0) {
				Call (17);
				// In this stub a pending Java exception becomes a plain Exception whose message is
				// the throwable's toString, class name included; .NET for Android throws the
				// matching managed Java.Lang.Throwable subclass, with the Java message alone.
				throw new Exception (Text (error));
			}
			return result;
		}

		internal static nint Method (int n, nint type, string member)
		{
			int dot = member.IndexOf ('.');
			fixed (byte* a = Utf8 (member [..dot]), b = Utf8 (member [(dot + 1)..]))
				return Call (n, type, (nint) a, (nint) b);
		}

		internal static string Text (nint value)
			=> GetString (Call (36, value, Method (33, Call (31, value), "toString.()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);

		public static nint NewString (string value)
		{
			fixed (char* chars = value)
				return Call (163, (nint) chars, value.Length);
		}

		public static string GetString (nint value, JniHandleOwnership transfer)
		{
			nint chars = Call (169, value, 0);
			var text = Marshal.PtrToStringUTF8 (chars);
			Call (170, value, chars);
			if (transfer == JniHandleOwnership.TransferLocalRef)
				DeleteLocalRef (value);
			return text;
		}

		public static void DeleteLocalRef (nint value) => Call (23, value);
	}
}

namespace Java.Interop {
	public record struct JniObjectReference (nint Handle);

	public record JniType (JniObjectReference PeerReference);

	public record struct JniArgumentValue (nint Value);

	public unsafe class JniPeerMembers {
		public JniPeerMembers (string name, Type type)
		{
			fixed (byte* chars = Utf8 (name))
				JniPeerType = new (new (Call (21, Call (6, (nint) chars))));
			ManagedPeerType = type;
		}

		public JniType JniPeerType { get; }
		public Type ManagedPeerType { get; }
		/// <summary>
		/// Both views are this same object in this stub, while .NET for Android returns separate
		/// JniInstanceMethods and JniStaticMethods objects.
		/// </summary>
		public JniPeerMembers InstanceMethods => this;
		public JniPeerMembers StaticMethods => this;

		nint Class => JniPeerType.PeerReference.Handle;

		public JniObjectReference StartCreateInstance (string signature, Type type, JniArgumentValue* args)
			=> new (Call (27, Class));

		public void FinishCreateInstance (string signature, Java.Lang.Object self, JniArgumentValue* args)
			=> Call (93, self.Handle, Class, Method (33, Class, "<init>." + signature), (nint) args);

		public int InvokeAbstractInt32Method (string member, Java.Lang.Object self, JniArgumentValue* args)
			=> (int) Call (51, self.Handle, Method (33, Class, member), (nint) args);

		public JniObjectReference InvokeAbstractObjectMethod (string member, Java.Lang.Object self, JniArgumentValue* args)
			=> new (Call (36, self.Handle, Method (33, Class, member), (nint) args));

		public JniObjectReference InvokeObjectMethod (string member, JniArgumentValue* args)
			=> new (Call (116, Class, Method (113, Class, member), (nint) args));
	}
}

namespace Java.Lang {
	public class Object {
		public Object (nint handle, JniHandleOwnership transfer)
		{
			if (handle != 0)
				SetHandle (handle, transfer);
		}

		public nint Handle { get; private set; }
		public virtual JniPeerMembers JniPeerMembers => null;
		protected virtual nint ThresholdClass => 0;
		protected virtual Type ThresholdType => null;

		protected void SetHandle (nint handle, JniHandleOwnership transfer)
		{
			Handle = Call (21, handle);
			if (transfer == JniHandleOwnership.TransferLocalRef)
				DeleteLocalRef (handle);
		}

		public static T GetObject<T> (nint handle, JniHandleOwnership transfer) where T : Object
			=> handle == 0 ? null : (T) Activator.CreateInstance (typeof (T), BindingFlags.Instance | BindingFlags.NonPublic, null, [handle, transfer], null);

		public override string ToString () => Text (Handle);
	}
}

namespace Java.Net {
	public class InetSocketAddress : Java.Lang.Object {
		protected InetSocketAddress (nint handle, JniHandleOwnership transfer) : base (handle, transfer) {}
	}
}
