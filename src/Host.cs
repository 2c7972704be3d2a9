/*
 * Exposes the Java class com/bratelix/network/Host to managed code through JNI. A shared
 * peer-member table resolves the class and its methods. Each wrapper turns managed arguments into
 * JNI values and calls the Java member by name and signature. It then converts the returned local
 * reference into a managed object or string. Java strings created for arguments are deleted in
 * finally blocks after the call.
 */
using System;

using Android.Runtime;
using Java.Interop;
using Java.Net;

namespace Com.Bratelix.Network {
	[Register ("com/bratelix/network/Host", DoNotGenerateAcw = true)]
	public sealed class Host : Java.Lang.Object {
		/// <summary>
		/// All of this file's JNI class and method lookups go through this one table, keyed by the
		/// Java class name.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/bratelix/network/Host", typeof (Host));

		internal static IntPtr class_ref {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		public override JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		protected override Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// The runtime uses this to wrap an existing Java object; transfer decides whether this
		/// peer takes over that reference.
		/// </summary>
		internal Host (IntPtr javaReference, JniHandleOwnership transfer)
			: base (javaReference, transfer)
		{
		}

		[Register (".ctor", "(Ljava/lang/String;I)V", "")]
		public unsafe Host (string name, int port)
			: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			const string signature = "(Ljava/lang/String;I)V";

			// A non-zero handle means this peer is already bound to a Java object, so no second
			// instance is created.
			if (Handle != IntPtr.Zero)
				return;

			IntPtr nativeName = JNIEnv.NewString (name);
			try {
				JniArgumentValue* args = stackalloc JniArgumentValue [2];
				args [0] = new JniArgumentValue (nativeName);
				args [1] = new JniArgumentValue (port);
				// SetHandle takes ownership of the local reference from StartCreateInstance, so
				// this peer is bound before FinishCreateInstance runs.
				JniObjectReference instance = _members.InstanceMethods.StartCreateInstance (signature, GetType (), args);
				SetHandle (instance.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance (signature, this, args);
			} finally {
				// Deleted whether or not creation throws, so a failed call does not leak the
				// string's local reference.
				JNIEnv.DeleteLocalRef (nativeName);
			}
		}

		[Register ("a", "()I", "")]
		public unsafe int A ()
		{
			return _members.InstanceMethods.InvokeAbstractInt32Method ("a.()I", this, null);
		}

		[Register ("a", "(Ljava/lang/String;I)Lcom/bratelix/network/Host;", "")]
		public static unsafe Host A (string name, int port)
		{
			IntPtr nativeName = JNIEnv.NewString (name);
			try {
				JniArgumentValue* args = stackalloc JniArgumentValue [2];
				args [0] = new JniArgumentValue (nativeName);
				args [1] = new JniArgumentValue (port);
				JniObjectReference result = _members.StaticMethods.InvokeObjectMethod ("a.(Ljava/lang/String;I)Lcom/bratelix/network/Host;", args);
				// TransferLocalRef hands the returned local reference to the wrapper, so it is not
				// deleted here.
				return GetObject<Host> (result.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (nativeName);
			}
		}

		[Register ("b", "()Ljava/lang/String;", "")]
		public unsafe String B ()
		{
			JniObjectReference result = _members.InstanceMethods.InvokeAbstractObjectMethod ("b.()Ljava/lang/String;", this, null);
			// GetString converts the returned reference and takes ownership of it; a null Java
			// string yields null.
			return JNIEnv.GetString (result.Handle, JniHandleOwnership.TransferLocalRef);
		}

		[Register ("b", "(Ljava/lang/String;I)Ljava/net/InetSocketAddress;", "")]
		public static unsafe InetSocketAddress B (string name, int port)
		{
			IntPtr nativeName = JNIEnv.NewString (name);
			try {
				JniArgumentValue* args = stackalloc JniArgumentValue [2];
				args [0] = new JniArgumentValue (nativeName);
				args [1] = new JniArgumentValue (port);
				JniObjectReference result = _members.StaticMethods.InvokeObjectMethod ("b.(Ljava/lang/String;I)Ljava/net/InetSocketAddress;", args);
				return GetObject<InetSocketAddress> (result.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (nativeName);
			}
		}
	}
}
