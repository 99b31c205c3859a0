/*
 * Wraps a Java camera-configuration class so that managed code can create it and call its
 * configure and setter methods through JNI, and so that Java calls on the object reach managed
 * overrides. Each Java method has two parts. One is a public virtual wrapper that invokes the Java
 * method by its signature string through the shared _members table. The other is a lazily cached
 * delegate plus a static n_ callback that turns JNI handles into managed objects and dispatches to
 * that wrapper. The setters return a DefaultConfigurator, so calls can be chained. The nested
 * SizePair wraps a pair of camera sizes in the same way.
 */
using Android.Runtime;
using Java.Interop;
using System;

namespace Com.Valsalin.Play.Services.Vision {
	/// <summary>
	/// Maps this type to its Java class name; DoNotGenerateAcw means no Java callable wrapper is
	/// produced for it, so the named Java class must already exist at run time.
	/// </summary>
	[global::Android.Runtime.Register ("com/valsalin/play/services/vision/DefaultConfigurator", DoNotGenerateAcw=true)]
	public class DefaultConfigurator : global::Java.Lang.Object, global::Com.Valsalin.Play.Services.Vision.CameraSource.IConfigurationCallback {
		/// <summary>
		/// Null until GetConfigure_Landroid_hardware_Camera_Handler first runs, then reused for
		/// every later lookup.
		/// </summary>
		static Delegate cb_configure_Landroid_hardware_Camera_;

		/// <summary>
		/// Raw JNI handle of the Java class, read from the peer type held in _members.
		/// </summary>
		internal static new IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// This member and ThresholdType both report this class and its managed type, taken from
		/// the same _members table.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Wraps an existing Java object; transfer states whether this peer takes over the passed
		/// reference or leaves it with the caller.
		/// </summary>
		protected DefaultConfigurator (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		[global::Android.Runtime.Register (".ctor", "()V", "")]
		public unsafe DefaultConfigurator () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A non-zero Handle means a Java object is already attached, so a second one must not
			// be created.
			if (Handle != IntPtr.Zero)
				return;

			// Creates the Java object with the no-argument constructor. SetHandle must run between
			// StartCreateInstance and FinishCreateInstance so that the Java object already has its
			// managed peer when construction completes. TransferLocalRef lets this peer take over
			// the returned local reference.
			JniObjectReference o = _members.InstanceMethods.StartCreateInstance ("()V", GetType (), null);
			SetHandle (o.Handle, JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance ("()V", this, null);
		}

		/// <summary>
		/// Named in the Register attribute on Configure, so Java looks it up to find the callback;
		/// the delegate is created on the first call only.
		/// </summary>
		static Delegate GetConfigure_Landroid_hardware_Camera_Handler ()
		{
			if (cb_configure_Landroid_hardware_Camera_ == null)
				cb_configure_Landroid_hardware_Camera_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_Configure_Landroid_hardware_Camera_);
			return cb_configure_Landroid_hardware_Camera_;
		}

		/// <summary>
		/// Runs when Java calls configure on this object. It resolves the managed peer and the
		/// camera argument without taking ownership of either reference, then calls the virtual
		/// Configure so that a managed override runs. The result goes back to Java as a local
		/// reference.
		/// </summary>
		static IntPtr n_Configure_Landroid_hardware_Camera_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Valsalin.Play.Services.Vision.DefaultConfigurator __this = global::Java.Lang.Object.GetObject<global::Com.Valsalin.Play.Services.Vision.DefaultConfigurator> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.Hardware.Camera p0 = global::Java.Lang.Object.GetObject<global::Android.Hardware.Camera> (native_p0, JniHandleOwnership.DoNotTransfer);
			global::Android.Hardware.Camera __ret = __this.Configure (p0);
			return JNIEnv.ToLocalJniHandle (__ret);
		}

#pragma warning disable 0169
		/// <summary>
		/// Invokes the Java configure method virtually, so the Java class or a subclass decides
		/// which camera comes back; the managed wrapper takes ownership of the returned local
		/// reference.
		/// </summary>
		[global::Android.Runtime.Register ("configure", "(Landroid/hardware/Camera;)Landroid/hardware/Camera;", "GetConfigure_Landroid_hardware_Camera_Handler")]
		public virtual unsafe global::Android.Hardware.Camera Configure (global::Android.Hardware.Camera p0)
		{
			const string __id = "configure.(Landroid/hardware/Camera;)Landroid/hardware/Camera;";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// A null camera is passed to Java as a zero handle.
				__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				return global::Java.Lang.Object.GetObject<global::Android.Hardware.Camera> (_members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args).Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				// Keeps p0 reachable until the Java call returns, so its handle stays valid for
				// the whole call.
				GC.KeepAlive (p0);
			}
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached handler for setFlashMode, created on first lookup.
		/// </summary>
		static Delegate cb_setFlashMode_Ljava_lang_String_;

		static Delegate GetSetFlashMode_Ljava_lang_String_Handler ()
		{
			if (cb_setFlashMode_Ljava_lang_String_ == null)
				cb_setFlashMode_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_SetFlashMode_Ljava_lang_String_);
			return cb_setFlashMode_Ljava_lang_String_;
		}

		/// <summary>
		/// Converts the incoming Java string to a managed string without taking ownership, then
		/// dispatches to the virtual SetFlashMode.
		/// </summary>
		static IntPtr n_SetFlashMode_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Valsalin.Play.Services.Vision.DefaultConfigurator __this = global::Java.Lang.Object.GetObject<global::Com.Valsalin.Play.Services.Vision.DefaultConfigurator> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			global::Com.Valsalin.Play.Services.Vision.DefaultConfigurator __ret = __this.SetFlashMode (p0);
			return JNIEnv.ToLocalJniHandle (__ret);
		}

#pragma warning disable 0169
		[global::Android.Runtime.Register ("setFlashMode", "(Ljava/lang/String;)Lcom/valsalin/play/services/vision/DefaultConfigurator;", "GetSetFlashMode_Ljava_lang_String_Handler")]
		public virtual unsafe global::Com.Valsalin.Play.Services.Vision.DefaultConfigurator SetFlashMode (string p0)
		{
			const string __id = "setFlashMode.(Ljava/lang/String;)Lcom/valsalin/play/services/vision/DefaultConfigurator;";
			// Creates a new Java string as a local reference, which the finally block deletes
			// whether or not the call throws.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_p0);
				global::Java.Interop.JniObjectReference __result = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
				// The returned configurator wrapper takes ownership of the returned local
				// reference.
				return global::Java.Lang.Object.GetObject<global::Com.Valsalin.Play.Services.Vision.DefaultConfigurator> (__result.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}
#pragma warning restore 0169

		static Delegate cb_setFocusMode_Ljava_lang_String_;

		static Delegate GetSetFocusMode_Ljava_lang_String_Handler ()
		{
			if (cb_setFocusMode_Ljava_lang_String_ == null)
				cb_setFocusMode_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_SetFocusMode_Ljava_lang_String_);
			return cb_setFocusMode_Ljava_lang_String_;
		}

		/// <summary>
		/// Follows the same string conversion and dispatch as n_SetFlashMode_Ljava_lang_String_.
		/// </summary>
		static IntPtr n_SetFocusMode_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Valsalin.Play.Services.Vision.DefaultConfigurator __this = global::Java.Lang.Object.GetObject<global::Com.Valsalin.Play.Services.Vision.DefaultConfigurator> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			global::Com.Valsalin.Play.Services.Vision.DefaultConfigurator __ret = __this.SetFocusMode (p0);
			return JNIEnv.ToLocalJniHandle (__ret);
		}

#pragma warning disable 0169
		[global::Android.Runtime.Register ("setFocusMode", "(Ljava/lang/String;)Lcom/valsalin/play/services/vision/DefaultConfigurator;", "GetSetFocusMode_Ljava_lang_String_Handler")]
		public virtual unsafe global::Com.Valsalin.Play.Services.Vision.DefaultConfigurator SetFocusMode (string p0)
		{
			const string __id = "setFocusMode.(Ljava/lang/String;)Lcom/valsalin/play/services/vision/DefaultConfigurator;";
			// Like SetFlashMode, it passes a temporary Java string that is freed in finally after
			// the call.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_p0);
				global::Java.Interop.JniObjectReference __result = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
				return global::Java.Lang.Object.GetObject<global::Com.Valsalin.Play.Services.Vision.DefaultConfigurator> (__result.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}
#pragma warning restore 0169

		static Delegate cb_setRequestedFps_F;

		static Delegate GetSetRequestedFps_FHandler ()
		{
			if (cb_setRequestedFps_F == null)
				cb_setRequestedFps_F = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, float, IntPtr>) n_SetRequestedFps_F);
			return cb_setRequestedFps_F;
		}

		/// <summary>
		/// The float arrives as a plain value, so only the peer needs resolving before dispatch to
		/// SetRequestedFps.
		/// </summary>
		static IntPtr n_SetRequestedFps_F (IntPtr jnienv, IntPtr native__this, float p0)
		{
			global::Com.Valsalin.Play.Services.Vision.DefaultConfigurator __this = global::Java.Lang.Object.GetObject<global::Com.Valsalin.Play.Services.Vision.DefaultConfigurator> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Com.Valsalin.Play.Services.Vision.DefaultConfigurator __ret = __this.SetRequestedFps (p0);
			return JNIEnv.ToLocalJniHandle (__ret);
		}

#pragma warning disable 0169
		[global::Android.Runtime.Register ("setRequestedFps", "(F)Lcom/valsalin/play/services/vision/DefaultConfigurator;", "GetSetRequestedFps_FHandler")]
		public virtual unsafe global::Com.Valsalin.Play.Services.Vision.DefaultConfigurator SetRequestedFps (float p0)
		{
			const string __id = "setRequestedFps.(F)Lcom/valsalin/play/services/vision/DefaultConfigurator;";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// A float is passed by value, so no reference has to be freed and the finally
				// block stays empty.
				__args [0] = new JniArgumentValue (p0);
				return global::Java.Lang.Object.GetObject<global::Com.Valsalin.Play.Services.Vision.DefaultConfigurator> (_members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args).Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}
#pragma warning restore 0169

		static Delegate cb_setRequestedPreviewSize_II;

		static Delegate GetSetRequestedPreviewSize_IIHandler ()
		{
			if (cb_setRequestedPreviewSize_II == null)
				cb_setRequestedPreviewSize_II = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int, int, IntPtr>) n_SetRequestedPreviewSize_II);
			return cb_setRequestedPreviewSize_II;
		}

		/// <summary>
		/// Both ints arrive by value and are passed to SetRequestedPreviewSize in the same order.
		/// </summary>
		static IntPtr n_SetRequestedPreviewSize_II (IntPtr jnienv, IntPtr native__this, int p0, int p1)
		{
			global::Com.Valsalin.Play.Services.Vision.DefaultConfigurator __this = global::Java.Lang.Object.GetObject<global::Com.Valsalin.Play.Services.Vision.DefaultConfigurator> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Com.Valsalin.Play.Services.Vision.DefaultConfigurator __ret = __this.SetRequestedPreviewSize (p0, p1);
			return JNIEnv.ToLocalJniHandle (__ret);
		}

#pragma warning disable 0169
		[global::Android.Runtime.Register ("setRequestedPreviewSize", "(II)Lcom/valsalin/play/services/vision/DefaultConfigurator;", "GetSetRequestedPreviewSize_IIHandler")]
		public virtual unsafe global::Com.Valsalin.Play.Services.Vision.DefaultConfigurator SetRequestedPreviewSize (int p0, int p1)
		{
			const string __id = "setRequestedPreviewSize.(II)Lcom/valsalin/play/services/vision/DefaultConfigurator;";
			try {
				// Two argument slots, filled in the order of the (II) signature; swapping them
				// would swap the values Java receives.
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (p0);
				__args [1] = new JniArgumentValue (p1);
				return global::Java.Lang.Object.GetObject<global::Com.Valsalin.Play.Services.Vision.DefaultConfigurator> (_members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args).Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}
#pragma warning restore 0169

		/// <summary>
		/// Static table shared by every wrapper in this class; it resolves the Java class and
		/// caches the method IDs that the __id strings look up.
		/// </summary>
		internal static readonly JniPeerMembers _members = new XAPeerMembers ("com/valsalin/play/services/vision/DefaultConfigurator", typeof (global::Com.Valsalin.Play.Services.Vision.DefaultConfigurator));

		/// <summary>
		/// Wraps the nested Java class SizePair, which is built from two camera sizes and returns a
		/// picture size and a preview size as Play services Size objects.
		/// </summary>
		[global::Android.Runtime.Register ("com/valsalin/play/services/vision/DefaultConfigurator$SizePair", DoNotGenerateAcw=true)]
		public class SizePair : global::Java.Lang.Object {
			/// <summary>
			/// Handler delegates created on first use by GetPictureSizeHandler and
			/// GetPreviewSizeHandler.
			/// </summary>
			static Delegate cb_pictureSize;
			static Delegate cb_previewSize;

			internal static new IntPtr class_ref {
				get {
					return _members.JniPeerType.PeerReference.Handle;
				}
			}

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
			/// Wraps an existing Java SizePair; transfer controls ownership of the passed
			/// reference.
			/// </summary>
			protected SizePair (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
			{
			}

			[global::Android.Runtime.Register (".ctor", "(Landroid/hardware/Camera$Size;Landroid/hardware/Camera$Size;)V", "")]
			public unsafe SizePair (global::Android.Hardware.Camera.Size p0, global::Android.Hardware.Camera.Size p1) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
			{
				// Skips creation when a Java object is already attached.
				if (Handle != IntPtr.Zero)
					return;

				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [2];
					// Each size is passed as its handle, and a null size becomes a zero handle.
					__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
					__args [1] = new JniArgumentValue ((p1 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p1).Handle);
					// Follows the same start, set-handle, finish order as the DefaultConfigurator
					// constructor, with both sizes passed to each step.
					JniObjectReference o = _members.InstanceMethods.StartCreateInstance ("(Landroid/hardware/Camera$Size;Landroid/hardware/Camera$Size;)V", GetType (), __args);
					SetHandle (o.Handle, JniHandleOwnership.TransferLocalRef);
					_members.InstanceMethods.FinishCreateInstance ("(Landroid/hardware/Camera$Size;Landroid/hardware/Camera$Size;)V", this, __args);
				} finally {
					// Keeps both sizes reachable until construction ends so their handles stay
					// valid.
					GC.KeepAlive (p0);
					GC.KeepAlive (p1);
				}
			}

			static Delegate GetPictureSizeHandler ()
			{
				if (cb_pictureSize == null)
					cb_pictureSize = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_PictureSize);
				return cb_pictureSize;
			}

			/// <summary>
			/// Resolves the peer and returns its PictureSize result to Java as a local reference.
			/// </summary>
			static IntPtr n_PictureSize (IntPtr jnienv, IntPtr native__this)
			{
				global::Com.Valsalin.Play.Services.Vision.DefaultConfigurator.SizePair __this = global::Java.Lang.Object.GetObject<global::Com.Valsalin.Play.Services.Vision.DefaultConfigurator.SizePair> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				global::Android.Gms.Common.Images.Size __ret = __this.PictureSize ();
				return JNIEnv.ToLocalJniHandle (__ret);
			}

#pragma warning disable 0169
			[global::Android.Runtime.Register ("pictureSize", "()Lcom/google/android/gms/common/images/Size;", "GetPictureSizeHandler")]
			public virtual unsafe global::Android.Gms.Common.Images.Size PictureSize ()
			{
				const string __id = "pictureSize.()Lcom/google/android/gms/common/images/Size;";
				try {
					// The Java method takes no arguments, so no argument array is passed; the
					// wrapper takes ownership of the returned reference.
					return global::Java.Lang.Object.GetObject<global::Android.Gms.Common.Images.Size> (_members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null).Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
#pragma warning restore 0169

			static Delegate GetPreviewSizeHandler ()
			{
				if (cb_previewSize == null)
					cb_previewSize = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_PreviewSize);
				return cb_previewSize;
			}

			/// <summary>
			/// Resolves the peer and returns its PreviewSize result to Java as a local reference.
			/// </summary>
			static IntPtr n_PreviewSize (IntPtr jnienv, IntPtr native__this)
			{
				global::Com.Valsalin.Play.Services.Vision.DefaultConfigurator.SizePair __this = global::Java.Lang.Object.GetObject<global::Com.Valsalin.Play.Services.Vision.DefaultConfigurator.SizePair> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				global::Android.Gms.Common.Images.Size __ret = __this.PreviewSize ();
				return JNIEnv.ToLocalJniHandle (__ret);
			}

#pragma warning disable 0169
			[global::Android.Runtime.Register ("previewSize", "()Lcom/google/android/gms/common/images/Size;", "GetPreviewSizeHandler")]
			public virtual unsafe global::Android.Gms.Common.Images.Size PreviewSize ()
			{
				const string __id = "previewSize.()Lcom/google/android/gms/common/images/Size;";
				try {
					// Like PictureSize, it invokes with no arguments and takes ownership of the
					// returned reference.
					return global::Java.Lang.Object.GetObject<global::Android.Gms.Common.Images.Size> (_members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null).Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
#pragma warning restore 0169

			/// <summary>
			/// Separate table for the nested Java class; it is distinct from the outer class's
			/// _members even though the name is the same.
			/// </summary>
			internal static readonly JniPeerMembers _members = new XAPeerMembers ("com/valsalin/play/services/vision/DefaultConfigurator$SizePair", typeof (global::Com.Valsalin.Play.Services.Vision.DefaultConfigurator.SizePair));
		}
	}
}
