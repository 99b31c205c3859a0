/*
 * Binds a Java build-configuration class to managed code through Java.Interop. The string and
 * integer values are compiled into C# as constants, while Debug reads a static Java field over JNI
 * each time it is accessed. All JNI lookups, static and instance, go through the single _members
 * table, which is keyed by the Java class name. The public constructor creates a new Java object
 * only when no handle has been assigned yet.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Valsalin.Play.Services.Vision
{

	// Metadata.xml XPath class reference: path="/api/package[@name='com.valsalin.play.services.vision']/class[@name='BuildConfig']"
	[global::Android.Runtime.Register ("com/valsalin/play/services/vision/BuildConfig", DoNotGenerateAcw=true)]
	public sealed class BuildConfig : global::Java.Lang.Object {
		// Metadata.xml XPath field reference: path="/api/package[@name='com.valsalin.play.services.vision']/class[@name='BuildConfig']/field[@name='APPLICATION_ID']"
		[global::Android.Runtime.RegisterAttribute ("APPLICATION_ID")]
		public const string ApplicationId = "com.valsalin.play.services.vision";

		// Metadata.xml XPath field reference: path="/api/package[@name='com.valsalin.play.services.vision']/class[@name='BuildConfig']/field[@name='BUILD_TYPE']"
		[global::Android.Runtime.RegisterAttribute ("BUILD_TYPE")]
		public const string BuildType = "debug";

		// Metadata.xml XPath field reference: path="/api/package[@name='com.valsalin.play.services.vision']/class[@name='BuildConfig']/field[@name='DEBUG']"
		[global::Android.Runtime.RegisterAttribute ("DEBUG")]
		public static bool Debug {
			get {
				// "Z" is the JNI type signature for boolean, so this reads the static field DEBUG
				// as a bool. The value is not cached.
				return _members.StaticFields.GetBooleanValue ("DEBUG.Z");
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.valsalin.play.services.vision']/class[@name='BuildConfig']/field[@name='FLAVOR']"
		[global::Android.Runtime.RegisterAttribute ("FLAVOR")]
		public const string Flavor = "";

		// Metadata.xml XPath field reference: path="/api/package[@name='com.valsalin.play.services.vision']/class[@name='BuildConfig']/field[@name='VERSION_CODE']"
		[global::Android.Runtime.RegisterAttribute ("VERSION_CODE")]
		public const int VersionCode = 1;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.valsalin.play.services.vision']/class[@name='BuildConfig']/field[@name='VERSION_NAME']"
		[global::Android.Runtime.RegisterAttribute ("VERSION_NAME")]
		public const string VersionName = "1.0";
		/// <summary>
		/// The Java class path must match the Java class's JNI name exactly, or every field and
		/// constructor lookup through this table fails.
		/// </summary>
		internal static readonly global::Java.Interop.JniPeerMembers _members = new XAPeerMembers ("com/valsalin/play/services/vision/BuildConfig", typeof (BuildConfig));
		internal static new IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// Hands the base Java.Lang.Object this class's own peer table, so that member lookups
		/// resolve against this Java class.
		/// </summary>
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Wraps an existing Java reference. The transfer value decides whether this wrapper takes
		/// ownership of the handle.
		/// </summary>
		internal BuildConfig (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.valsalin.play.services.vision']/class[@name='BuildConfig']/constructor[@name='BuildConfig' and count(parameter)=0]"
		[Register (".ctor", "()V", "")]
		public unsafe BuildConfig () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A handle may already be set, for example when the object is being activated from
			// Java, and then no second Java object is created.
			if (Handle != IntPtr.Zero)
				return;

			// Starts creating a Java instance through the no-argument constructor, whose JNI
			// signature is "()V".
			var __r = _members.InstanceMethods.StartCreateInstance ("()V", GetType (), null);
			// The handle is stored before FinishCreateInstance runs, so the managed peer is
			// registered with the Java object before its constructor completes.
			SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance ("()V", this, null);
		}

	}
}
