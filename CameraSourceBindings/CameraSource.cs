/*
 * Binds a Java camera-source class and its nested Builder, callback and runnable types so that C#
 * code can drive them through the Java Native Interface. Calls go in two directions. Each public
 * virtual member forwards to the Java method named by its "name.signature" key through its type's
 * static _members cache and wraps any returned Java object with GetObject. Each static n_ method
 * is the reverse entry point that Java reaches when a managed subclass or interface implementation
 * supplies that member; Java gets it through the delegate that the matching Get...Handler
 * connector lazily caches. A typical caller constructs a Builder from a Context and a vision
 * Detector, chains SetFacing and SetConfigurator, calls Build to get a CameraSource, and then
 * drives it with Start, StartPreview, TakePicture, Stop and Release. The three Invoker classes
 * wrap Java callback objects that have no managed counterpart and call them through raw JNI, using
 * class and method-ID caches kept per instance.
 */
using System;
using Android.Hardware;

namespace Com.Valsalin.Play.Services.Vision
{
	/// <summary>
	/// Register maps the Java class name to this managed type, so Java instances of that class
	/// surface as CameraSource wrappers. DoNotGenerateAcw means no Java callable wrapper is emitted
	/// for this type itself, because the Java class already exists.
	/// </summary>
	[global::Android.Runtime.Register ("com/valsalin/play/services/vision/CameraSource", DoNotGenerateAcw = true)]
	public class CameraSource : global::Java.Lang.Object
	{
		/// <summary>
		/// Both facing constants are compiled into their callers and are never read from Java at
		/// run time, so they must keep matching the Java constants named in Register. SetFacing
		/// takes them as input, and CameraFacing reports them as output.
		/// </summary>
		[global::Android.Runtime.Register ("CAMERA_FACING_BACK")]
		public const int CameraFacingBack = 0;

		[global::Android.Runtime.Register ("CAMERA_FACING_FRONT")]
		public const int CameraFacingFront = 1;

		/// <summary>
		/// This is the shared member cache for the Java class. It resolves the class reference once
		/// and caches the method IDs keyed by the "name.signature" strings that the Invoke calls
		/// below use. Because it is static, every CameraSource instance uses the same lookups.
		/// </summary>
		internal static readonly global::Java.Interop.JniPeerMembers _members = new global::Android.Runtime.XAPeerMembers ("com/valsalin/play/services/vision/CameraSource", typeof (CameraSource));

		/// <summary>
		/// Each cb_ field starts null and is filled by its Get...Handler on first request, then
		/// returned on every later request. Holding the delegate in a static field also keeps it
		/// reachable while Java holds a native pointer to it.
		/// </summary>
		static Delegate cb_getCamera;
		static Delegate cb_getCameraFacing;
		static Delegate cb_doZoom_F;
		static Delegate cb_open;
		static Delegate cb_release;
		static Delegate cb_start;
		static Delegate cb_start_Landroid_view_SurfaceHolder_;
		static Delegate cb_startFrameProcessor;
		static Delegate cb_startPreview_Landroid_view_SurfaceHolder_;
		static Delegate cb_stop;
		static Delegate cb_stopFrameProcessor;
		static Delegate cb_stopPreview;
		static Delegate cb_takePicture_Lcom_valsalin_play_services_vision_CameraSource_ShutterCallback_Lcom_valsalin_play_services_vision_CameraSource_PictureCallback_;

		/// <summary>
		/// This raw handle of the Java class is borrowed from _members, which owns it, so callers
		/// must not delete it.
		/// </summary>
		internal static IntPtr class_ref {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		/// <summary>
		/// This override lets base Java.Lang.Object code find this type's own member cache instead
		/// of the base class's.
		/// </summary>
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// The runtime compares an instance's actual type with ThresholdClass and ThresholdType to
		/// choose dispatch. An exact CameraSource gets a virtual Java call. For a managed subclass,
		/// base calls use non-virtual dispatch, so an override that calls base does not bounce back
		/// into itself through Java.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		protected override Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// The runtime uses this constructor to wrap a Java object that reaches managed code
		/// without an existing wrapper. The transfer argument says whether the wrapper takes over,
		/// and later frees, the given reference or only borrows it. There is no public constructor;
		/// instances come from Builder.Build or from members that return CameraSource.
		/// </summary>
		protected CameraSource (IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		/// <summary>
		/// The Register attribute on the Camera getter names this connector. When a managed
		/// subclass overrides Camera, the runtime calls it to get the delegate that serves as the
		/// Java method's native body. CreateDelegate wraps n_GetCamera so that managed exceptions
		/// are caught at the native boundary instead of unwinding through Java frames.
		/// </summary>
		static Delegate GetGetCameraHandler ()
		{
			if (cb_getCamera == null)
				cb_getCamera = global::Android.Runtime.JNINativeWrapper.CreateDelegate (new Func<IntPtr, IntPtr, IntPtr> (n_GetCamera));
			return cb_getCamera;
		}

		/// <summary>
		/// jnienv is the calling thread's JNI environment and native__this is the Java receiver.
		/// The peer is looked up with DoNotTransfer because the caller owns that reference and JNI
		/// releases it when this native call returns.
		/// </summary>
		static IntPtr n_GetCamera (IntPtr jnienv, IntPtr native__this)
		{
			var self = global::Java.Lang.Object.GetObject<CameraSource> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			// Because Camera is virtual, this runs the subclass override that made Java route
			// here. Its result becomes a fresh local reference, which Java receives as the return
			// value.
			return global::Android.Runtime.JNIEnv.ToLocalJniHandle (self.Camera);
		}

		/// <summary>
		/// Every read calls Java getCamera, and nothing is cached in managed code. With
		/// TransferLocalRef, GetObject takes over the returned local reference, so it is not left
		/// behind. If a wrapper for that Java object already exists, that wrapper is reused.
		/// </summary>
		public virtual unsafe global::Android.Hardware.Camera Camera {
			[global::Android.Runtime.Register ("getCamera", "()Landroid/hardware/Camera;", "GetGetCameraHandler")]
			get {
				// The key is the method name plus its JNI signature. _members resolves the method
				// ID on first use and caches it, so a mistyped key fails only at run time, as a
				// missing method. null is passed because getCamera takes no arguments.
				var result = _members.InstanceMethods.InvokeVirtualObjectMethod ("getCamera.()Landroid/hardware/Camera;", this, null);
				return global::Java.Lang.Object.GetObject<global::Android.Hardware.Camera> (result.Handle, global::Android.Runtime.JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// This connector follows the same lazy pattern, so the delegate is built once, when Java
		/// first needs the override of CameraFacing.
		/// </summary>
		static Delegate GetGetCameraFacingHandler ()
		{
			if (cb_getCameraFacing == null)
				cb_getCameraFacing = global::Android.Runtime.JNINativeWrapper.CreateDelegate (new Func<IntPtr, IntPtr, int> (n_GetCameraFacing));
			return cb_getCameraFacing;
		}

		/// <summary>
		/// A primitive int crosses JNI as a value, so no reference conversion is needed on the way
		/// back.
		/// </summary>
		static int n_GetCameraFacing (IntPtr jnienv, IntPtr native__this)
		{
			var self = global::Java.Lang.Object.GetObject<CameraSource> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			return self.CameraFacing;
		}

		/// <summary>
		/// The result is whatever Java returns, compared against CameraFacingBack (0) or
		/// CameraFacingFront (1). There is no managed range check, so any other int passes through
		/// unchanged.
		/// </summary>
		public virtual unsafe int CameraFacing {
			[global::Android.Runtime.Register ("getCameraFacing", "()I", "GetGetCameraFacingHandler")]
			get {
				return _members.InstanceMethods.InvokeVirtualInt32Method ("getCameraFacing.()I", this, null);
			}
		}

		/// <summary>
		/// The delegate shape Func&lt;IntPtr, IntPtr, float, int&gt; must line up with the JNI
		/// signature (F)I: environment, receiver, one float in and an int out.
		/// </summary>
		static Delegate GetDoZoom_FHandler ()
		{
			if (cb_doZoom_F == null)
				cb_doZoom_F = global::Android.Runtime.JNINativeWrapper.CreateDelegate (new Func<IntPtr, IntPtr, float, int> (n_DoZoom_F));
			return cb_doZoom_F;
		}

		/// <summary>
		/// The float arrives as a plain value and is handed to the override unchanged.
		/// </summary>
		static int n_DoZoom_F (IntPtr jnienv, IntPtr native__this, float p0)
		{
			var self = global::Java.Lang.Object.GetObject<CameraSource> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			return self.DoZoom (p0);
		}

		/// <summary>
		/// p0 is forwarded without clamping or validation, so 2.5f reaches Java as 2.5f, and Java's
		/// int result comes back unchanged.
		/// </summary>
		[global::Android.Runtime.Register ("doZoom", "(F)I", "GetDoZoom_FHandler")]
		public virtual unsafe int DoZoom (float p0)
		{
			// The one-slot argument buffer lives on the stack only until this method returns. That
			// is enough, because the Java call completes before the method returns.
			global::Java.Interop.JniArgumentValue* args = stackalloc global::Java.Interop.JniArgumentValue [1];
			args [0] = new global::Java.Interop.JniArgumentValue (p0);
			return _members.InstanceMethods.InvokeVirtualInt32Method ("doZoom.(F)I", this, args);
		}

		/// <summary>
		/// This is the connector for open, used only when a managed subclass overrides Open.
		/// </summary>
		static Delegate GetOpenHandler ()
		{
			if (cb_open == null)
				cb_open = global::Android.Runtime.JNINativeWrapper.CreateDelegate (new Func<IntPtr, IntPtr, IntPtr> (n_Open));
			return cb_open;
		}

		/// <summary>
		/// The override's CameraSource result, which may be the receiver itself, is converted into
		/// a local reference for Java.
		/// </summary>
		static IntPtr n_Open (IntPtr jnienv, IntPtr native__this)
		{
			var self = global::Java.Lang.Object.GetObject<CameraSource> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			return global::Android.Runtime.JNIEnv.ToLocalJniHandle (self.Open ());
		}

		/// <summary>
		/// Open calls Java open() and wraps what it returns. Because GetObject reuses existing
		/// wrappers, a Java method that returns its own receiver yields this same managed object.
		/// </summary>
		[global::Android.Runtime.Register ("open", "()Lcom/valsalin/play/services/vision/CameraSource;", "GetOpenHandler")]
		public virtual unsafe CameraSource Open ()
		{
			var result = _members.InstanceMethods.InvokeVirtualObjectMethod ("open.()Lcom/valsalin/play/services/vision/CameraSource;", this, null);
			return global::Java.Lang.Object.GetObject<CameraSource> (result.Handle, global::Android.Runtime.JniHandleOwnership.TransferLocalRef);
		}

		/// <summary>
		/// The delegate type is an Action because release has the void signature ()V, so nothing is
		/// returned to Java.
		/// </summary>
		static Delegate GetReleaseHandler ()
		{
			if (cb_release == null)
				cb_release = global::Android.Runtime.JNINativeWrapper.CreateDelegate (new Action<IntPtr, IntPtr> (n_Release));
			return cb_release;
		}

		/// <summary>
		/// This is the void entry point, so there is no result to convert into a handle.
		/// </summary>
		static void n_Release (IntPtr jnienv, IntPtr native__this)
		{
			var self = global::Java.Lang.Object.GetObject<CameraSource> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			self.Release ();
		}

		/// <summary>
		/// This forwards to Java release(). A Java exception thrown there is raised in managed code
		/// by InvokeVirtualVoidMethod instead of being left pending.
		/// </summary>
		[global::Android.Runtime.Register ("release", "()V", "GetReleaseHandler")]
		public virtual unsafe void Release ()
		{
			_members.InstanceMethods.InvokeVirtualVoidMethod ("release.()V", this, null);
		}

		/// <summary>
		/// Java tells the two start overloads apart by signature, so each overload has its own
		/// connector and its own cached delegate.
		/// </summary>
		static Delegate GetStartHandler ()
		{
			if (cb_start == null)
				cb_start = global::Android.Runtime.JNINativeWrapper.CreateDelegate (new Func<IntPtr, IntPtr, IntPtr> (n_Start));
			return cb_start;
		}

		/// <summary>
		/// This is the entry point for the parameterless start. The returned CameraSource goes back
		/// to Java as a new local reference.
		/// </summary>
		static IntPtr n_Start (IntPtr jnienv, IntPtr native__this)
		{
			var self = global::Java.Lang.Object.GetObject<CameraSource> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			return global::Android.Runtime.JNIEnv.ToLocalJniHandle (self.Start ());
		}

		/// <summary>
		/// This calls Java start() with no surface and wraps the CameraSource that Java returns.
		/// </summary>
		[global::Android.Runtime.Register ("start", "()Lcom/valsalin/play/services/vision/CameraSource;", "GetStartHandler")]
		public virtual unsafe CameraSource Start ()
		{
			var result = _members.InstanceMethods.InvokeVirtualObjectMethod ("start.()Lcom/valsalin/play/services/vision/CameraSource;", this, null);
			return global::Java.Lang.Object.GetObject<CameraSource> (result.Handle, global::Android.Runtime.JniHandleOwnership.TransferLocalRef);
		}

		/// <summary>
		/// The delegate shape is three IntPtrs in (environment, receiver, holder) and one out,
		/// matching start(SurfaceHolder).
		/// </summary>
		static Delegate GetStart_Landroid_view_SurfaceHolder_Handler ()
		{
			if (cb_start_Landroid_view_SurfaceHolder_ == null)
				cb_start_Landroid_view_SurfaceHolder_ = global::Android.Runtime.JNINativeWrapper.CreateDelegate (new Func<IntPtr, IntPtr, IntPtr, IntPtr> (n_Start_Landroid_view_SurfaceHolder_));
			return cb_start_Landroid_view_SurfaceHolder_;
		}

		/// <summary>
		/// The holder reference is borrowed with DoNotTransfer. A Java null arrives as a null
		/// holder, and the override must handle that case.
		/// </summary>
		static IntPtr n_Start_Landroid_view_SurfaceHolder_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			var self = global::Java.Lang.Object.GetObject<CameraSource> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			var holder = global::Java.Lang.Object.GetObject<global::Android.Views.ISurfaceHolder> (native_p0, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			return global::Android.Runtime.JNIEnv.ToLocalJniHandle (self.Start (holder));
		}

		/// <summary>
		/// This overload sends a SurfaceHolder along with the start call.
		/// </summary>
		[global::Android.Runtime.Register ("start", "(Landroid/view/SurfaceHolder;)Lcom/valsalin/play/services/vision/CameraSource;", "GetStart_Landroid_view_SurfaceHolder_Handler")]
		public virtual unsafe CameraSource Start (global::Android.Views.ISurfaceHolder p0)
		{
			global::Java.Interop.JniArgumentValue* args = stackalloc global::Java.Interop.JniArgumentValue [1];
			// A null holder is sent as a Java null. A non-null holder must derive from
			// Java.Lang.Object, because the cast that reads its Handle throws InvalidCastException
			// otherwise.
			args [0] = new global::Java.Interop.JniArgumentValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			var reference = _members.InstanceMethods.InvokeVirtualObjectMethod ("start.(Landroid/view/SurfaceHolder;)Lcom/valsalin/play/services/vision/CameraSource;", this, args);
			var result = global::Java.Lang.Object.GetObject<CameraSource> (reference.Handle, global::Android.Runtime.JniHandleOwnership.TransferLocalRef);
			// The holder wrapper is kept reachable until after the Java call and result wrapping.
			// Otherwise it could be finalized, releasing its handle, while Java still uses the raw
			// handle taken from it.
			GC.KeepAlive (p0);
			return result;
		}

		/// <summary>
		/// This is the connector for startFrameProcessor, which has the same no-argument,
		/// CameraSource-returning shape as start().
		/// </summary>
		static Delegate GetStartFrameProcessorHandler ()
		{
			if (cb_startFrameProcessor == null)
				cb_startFrameProcessor = global::Android.Runtime.JNINativeWrapper.CreateDelegate (new Func<IntPtr, IntPtr, IntPtr> (n_StartFrameProcessor));
			return cb_startFrameProcessor;
		}

		/// <summary>
		/// The override's result is returned to Java as a new local reference, or as a Java null
		/// when it is null.
		/// </summary>
		static IntPtr n_StartFrameProcessor (IntPtr jnienv, IntPtr native__this)
		{
			var self = global::Java.Lang.Object.GetObject<CameraSource> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			return global::Android.Runtime.JNIEnv.ToLocalJniHandle (self.StartFrameProcessor ());
		}

		/// <summary>
		/// This forwards to Java startFrameProcessor() and wraps the returned object with
		/// TransferLocalRef.
		/// </summary>
		[global::Android.Runtime.Register ("startFrameProcessor", "()Lcom/valsalin/play/services/vision/CameraSource;", "GetStartFrameProcessorHandler")]
		public virtual unsafe CameraSource StartFrameProcessor ()
		{
			var result = _members.InstanceMethods.InvokeVirtualObjectMethod ("startFrameProcessor.()Lcom/valsalin/play/services/vision/CameraSource;", this, null);
			return global::Java.Lang.Object.GetObject<CameraSource> (result.Handle, global::Android.Runtime.JniHandleOwnership.TransferLocalRef);
		}

		/// <summary>
		/// The StartPreview connector uses the same three-in, one-out delegate shape as the
		/// SurfaceHolder overload of start.
		/// </summary>
		static Delegate GetStartPreview_Landroid_view_SurfaceHolder_Handler ()
		{
			if (cb_startPreview_Landroid_view_SurfaceHolder_ == null)
				cb_startPreview_Landroid_view_SurfaceHolder_ = global::Android.Runtime.JNINativeWrapper.CreateDelegate (new Func<IntPtr, IntPtr, IntPtr, IntPtr> (n_StartPreview_Landroid_view_SurfaceHolder_));
			return cb_startPreview_Landroid_view_SurfaceHolder_;
		}

		/// <summary>
		/// The holder is borrowed rather than owned, as in the start overload. The override
		/// receives null when Java passes null.
		/// </summary>
		static IntPtr n_StartPreview_Landroid_view_SurfaceHolder_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			var self = global::Java.Lang.Object.GetObject<CameraSource> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			var holder = global::Java.Lang.Object.GetObject<global::Android.Views.ISurfaceHolder> (native_p0, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			return global::Android.Runtime.JNIEnv.ToLocalJniHandle (self.StartPreview (holder));
		}

		/// <summary>
		/// The marshaling here matches Start(ISurfaceHolder): a null holder becomes a Java null,
		/// and a non-null holder must be a Java-backed object.
		/// </summary>
		[global::Android.Runtime.Register ("startPreview", "(Landroid/view/SurfaceHolder;)Lcom/valsalin/play/services/vision/CameraSource;", "GetStartPreview_Landroid_view_SurfaceHolder_Handler")]
		public virtual unsafe CameraSource StartPreview (global::Android.Views.ISurfaceHolder p0)
		{
			global::Java.Interop.JniArgumentValue* args = stackalloc global::Java.Interop.JniArgumentValue [1];
			args [0] = new global::Java.Interop.JniArgumentValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			var reference = _members.InstanceMethods.InvokeVirtualObjectMethod ("startPreview.(Landroid/view/SurfaceHolder;)Lcom/valsalin/play/services/vision/CameraSource;", this, args);
			var result = global::Java.Lang.Object.GetObject<CameraSource> (reference.Handle, global::Android.Runtime.JniHandleOwnership.TransferLocalRef);
			// The holder is kept alive past the call so that its handle stays valid for the whole
			// Java call.
			GC.KeepAlive (p0);
			return result;
		}

		/// <summary>
		/// Stop is void in Java (()V), so its connector builds an Action, as Release's does.
		/// </summary>
		static Delegate GetStopHandler ()
		{
			if (cb_stop == null)
				cb_stop = global::Android.Runtime.JNINativeWrapper.CreateDelegate (new Action<IntPtr, IntPtr> (n_Stop));
			return cb_stop;
		}

		/// <summary>
		/// The managed Stop override runs with the receiver only, and nothing is returned.
		/// </summary>
		static void n_Stop (IntPtr jnienv, IntPtr native__this)
		{
			var self = global::Java.Lang.Object.GetObject<CameraSource> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			self.Stop ();
		}

		/// <summary>
		/// Unlike StopPreview and StopFrameProcessor, this returns nothing, so it cannot be
		/// chained.
		/// </summary>
		[global::Android.Runtime.Register ("stop", "()V", "GetStopHandler")]
		public virtual unsafe void Stop ()
		{
			_members.InstanceMethods.InvokeVirtualVoidMethod ("stop.()V", this, null);
		}

		/// <summary>
		/// The connector for stopFrameProcessor returns a CameraSource, unlike the void stop.
		/// </summary>
		static Delegate GetStopFrameProcessorHandler ()
		{
			if (cb_stopFrameProcessor == null)
				cb_stopFrameProcessor = global::Android.Runtime.JNINativeWrapper.CreateDelegate (new Func<IntPtr, IntPtr, IntPtr> (n_StopFrameProcessor));
			return cb_stopFrameProcessor;
		}

		/// <summary>
		/// The override's CameraSource result becomes a local reference for Java.
		/// </summary>
		static IntPtr n_StopFrameProcessor (IntPtr jnienv, IntPtr native__this)
		{
			var self = global::Java.Lang.Object.GetObject<CameraSource> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			return global::Android.Runtime.JNIEnv.ToLocalJniHandle (self.StopFrameProcessor ());
		}

		/// <summary>
		/// This forwards to Java stopFrameProcessor() and wraps its result, which lets callers
		/// chain further calls on it.
		/// </summary>
		[global::Android.Runtime.Register ("stopFrameProcessor", "()Lcom/valsalin/play/services/vision/CameraSource;", "GetStopFrameProcessorHandler")]
		public virtual unsafe CameraSource StopFrameProcessor ()
		{
			var result = _members.InstanceMethods.InvokeVirtualObjectMethod ("stopFrameProcessor.()Lcom/valsalin/play/services/vision/CameraSource;", this, null);
			return global::Java.Lang.Object.GetObject<CameraSource> (result.Handle, global::Android.Runtime.JniHandleOwnership.TransferLocalRef);
		}

		/// <summary>
		/// The connector for stopPreview is another no-argument method that returns a CameraSource.
		/// </summary>
		static Delegate GetStopPreviewHandler ()
		{
			if (cb_stopPreview == null)
				cb_stopPreview = global::Android.Runtime.JNINativeWrapper.CreateDelegate (new Func<IntPtr, IntPtr, IntPtr> (n_StopPreview));
			return cb_stopPreview;
		}

		/// <summary>
		/// The result is converted to a local reference, or to a Java null if the override returns
		/// null.
		/// </summary>
		static IntPtr n_StopPreview (IntPtr jnienv, IntPtr native__this)
		{
			var self = global::Java.Lang.Object.GetObject<CameraSource> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			return global::Android.Runtime.JNIEnv.ToLocalJniHandle (self.StopPreview ());
		}

		/// <summary>
		/// This forwards to Java stopPreview(). There is no SurfaceHolder argument here, unlike
		/// StartPreview.
		/// </summary>
		[global::Android.Runtime.Register ("stopPreview", "()Lcom/valsalin/play/services/vision/CameraSource;", "GetStopPreviewHandler")]
		public virtual unsafe CameraSource StopPreview ()
		{
			var result = _members.InstanceMethods.InvokeVirtualObjectMethod ("stopPreview.()Lcom/valsalin/play/services/vision/CameraSource;", this, null);
			return global::Java.Lang.Object.GetObject<CameraSource> (result.Handle, global::Android.Runtime.JniHandleOwnership.TransferLocalRef);
		}

		/// <summary>
		/// takePicture is void and takes two object arguments, so its delegate is an Action over
		/// four IntPtrs: environment, receiver, shutter callback and picture callback.
		/// </summary>
		static Delegate GetTakePicture_Lcom_valsalin_play_services_vision_CameraSource_ShutterCallback_Lcom_valsalin_play_services_vision_CameraSource_PictureCallback_Handler ()
		{
			if (cb_takePicture_Lcom_valsalin_play_services_vision_CameraSource_ShutterCallback_Lcom_valsalin_play_services_vision_CameraSource_PictureCallback_ == null)
				cb_takePicture_Lcom_valsalin_play_services_vision_CameraSource_ShutterCallback_Lcom_valsalin_play_services_vision_CameraSource_PictureCallback_ = global::Android.Runtime.JNINativeWrapper.CreateDelegate (new Action<IntPtr, IntPtr, IntPtr, IntPtr> (n_TakePicture_Lcom_valsalin_play_services_vision_CameraSource_ShutterCallback_Lcom_valsalin_play_services_vision_CameraSource_PictureCallback_));
			return cb_takePicture_Lcom_valsalin_play_services_vision_CameraSource_ShutterCallback_Lcom_valsalin_play_services_vision_CameraSource_PictureCallback_;
		}

		/// <summary>
		/// Both callback references are borrowed. Each resolves either to a managed implementation
		/// or, for a Java object without one, to the invoker that the interface's Register
		/// attribute names.
		/// </summary>
		static void n_TakePicture_Lcom_valsalin_play_services_vision_CameraSource_ShutterCallback_Lcom_valsalin_play_services_vision_CameraSource_PictureCallback_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			var self = global::Java.Lang.Object.GetObject<CameraSource> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			var shutter = global::Java.Lang.Object.GetObject<CameraSource.IShutterCallback> (native_p0, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			var picture = global::Java.Lang.Object.GetObject<CameraSource.IPictureCallback> (native_p1, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			self.TakePicture (shutter, picture);
		}

		/// <summary>
		/// Either callback may be null, and each null is sent as a Java null.
		/// </summary>
		[global::Android.Runtime.Register ("takePicture", "(Lcom/valsalin/play/services/vision/CameraSource$ShutterCallback;Lcom/valsalin/play/services/vision/CameraSource$PictureCallback;)V", "GetTakePicture_Lcom_valsalin_play_services_vision_CameraSource_ShutterCallback_Lcom_valsalin_play_services_vision_CameraSource_PictureCallback_Handler")]
		public virtual unsafe void TakePicture (CameraSource.IShutterCallback p0, CameraSource.IPictureCallback p1)
		{
			// The two slots are filled in the order the signature lists them, shutter callback
			// first and picture callback second; swapping them would pass each object where Java
			// expects the other type.
			global::Java.Interop.JniArgumentValue* args = stackalloc global::Java.Interop.JniArgumentValue [2];
			args [0] = new global::Java.Interop.JniArgumentValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			args [1] = new global::Java.Interop.JniArgumentValue (p1 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p1).Handle);
			_members.InstanceMethods.InvokeVirtualVoidMethod ("takePicture.(Lcom/valsalin/play/services/vision/CameraSource$ShutterCallback;Lcom/valsalin/play/services/vision/CameraSource$PictureCallback;)V", this, args);
			// Both wrappers stay reachable until the Java call has returned, so neither handle is
			// released during the call.
			GC.KeepAlive (p0);
			GC.KeepAlive (p1);
		}

		/// <summary>
		/// The '$' in the JNI name marks Builder as a Java nested class of CameraSource.
		/// </summary>
		[global::Android.Runtime.Register ("com/valsalin/play/services/vision/CameraSource$Builder", DoNotGenerateAcw = true)]
		public class Builder : global::Java.Lang.Object
		{
			/// <summary>
			/// Builder keeps its own member cache, separate from CameraSource._members, because
			/// method IDs belong to a specific Java class.
			/// </summary>
			internal static readonly global::Java.Interop.JniPeerMembers _members = new global::Android.Runtime.XAPeerMembers ("com/valsalin/play/services/vision/CameraSource$Builder", typeof (CameraSource.Builder));

			static Delegate cb_build;
			static Delegate cb_setConfigurator_Lcom_valsalin_play_services_vision_CameraSource_ConfigurationCallback_;
			static Delegate cb_setFacing_I;

			internal static IntPtr class_ref {
				get { return _members.JniPeerType.PeerReference.Handle; }
			}

			public override global::Java.Interop.JniPeerMembers JniPeerMembers {
				get { return _members; }
			}

			protected override IntPtr ThresholdClass {
				get { return _members.JniPeerType.PeerReference.Handle; }
			}

			protected override Type ThresholdType {
				get { return _members.ManagedPeerType; }
			}

			/// <summary>
			/// The runtime calls this constructor when a Java Builder reaches managed code and
			/// needs a wrapper.
			/// </summary>
			protected Builder (IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base (javaReference, transfer)
			{
			}

			/// <summary>
			/// Constructors cannot be overridden from Java, so the connector slot is empty.
			/// </summary>
			[global::Android.Runtime.Register (".ctor", "(Landroid/content/Context;Lcom/google/android/gms/vision/Detector;)V", "")]
			public unsafe Builder (global::Android.Content.Context p0, global::Android.Gms.Vision.Detector p1) : base (IntPtr.Zero, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)
			{
				// A non-zero handle means the Java object already exists and this wrapper is only
				// being attached to it, so creating a second Java object is skipped.
				if (Handle != IntPtr.Zero)
					return;

				global::Java.Interop.JniArgumentValue* args = stackalloc global::Java.Interop.JniArgumentValue [2];
				args [0] = new global::Java.Interop.JniArgumentValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				args [1] = new global::Java.Interop.JniArgumentValue (p1 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p1).Handle);
				// Passing GetType() rather than typeof(Builder) lets a managed subclass get its
				// own Java counterpart, so Java calls to overridden methods route back to it.
				var reference = _members.InstanceMethods.StartCreateInstance ("(Landroid/content/Context;Lcom/google/android/gms/vision/Detector;)V", GetType (), args);
				// The new local reference is bound to this wrapper before FinishCreateInstance
				// runs, so the peer is already registered when construction completes.
				SetHandle (reference.Handle, global::Android.Runtime.JniHandleOwnership.TransferLocalRef);
				// The same signature and arguments complete the construction that
				// StartCreateInstance began.
				_members.InstanceMethods.FinishCreateInstance ("(Landroid/content/Context;Lcom/google/android/gms/vision/Detector;)V", this, args);
				// The Context and Detector wrappers are kept alive across both creation phases,
				// because their raw handles sit in args until then.
				GC.KeepAlive (p0);
				GC.KeepAlive (p1);
			}

			/// <summary>
			/// The connector for build is needed only when a managed subclass overrides Build.
			/// </summary>
			static Delegate GetBuildHandler ()
			{
				if (cb_build == null)
					cb_build = global::Android.Runtime.JNINativeWrapper.CreateDelegate (new Func<IntPtr, IntPtr, IntPtr> (n_Build));
				return cb_build;
			}

			/// <summary>
			/// The override's CameraSource result becomes a local reference that Java receives.
			/// </summary>
			static IntPtr n_Build (IntPtr jnienv, IntPtr native__this)
			{
				var self = global::Java.Lang.Object.GetObject<CameraSource.Builder> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
				return global::Android.Runtime.JNIEnv.ToLocalJniHandle (self.Build ());
			}

			/// <summary>
			/// Java constructs the CameraSource from the settings gathered so far. A null Java
			/// result yields null here.
			/// </summary>
			[global::Android.Runtime.Register ("build", "()Lcom/valsalin/play/services/vision/CameraSource;", "GetBuildHandler")]
			public virtual unsafe CameraSource Build ()
			{
				var result = _members.InstanceMethods.InvokeVirtualObjectMethod ("build.()Lcom/valsalin/play/services/vision/CameraSource;", this, null);
				return global::Java.Lang.Object.GetObject<CameraSource> (result.Handle, global::Android.Runtime.JniHandleOwnership.TransferLocalRef);
			}

			/// <summary>
			/// The connector for setConfigurator is built once and then reused.
			/// </summary>
			static Delegate GetSetConfigurator_Lcom_valsalin_play_services_vision_CameraSource_ConfigurationCallback_Handler ()
			{
				if (cb_setConfigurator_Lcom_valsalin_play_services_vision_CameraSource_ConfigurationCallback_ == null)
					cb_setConfigurator_Lcom_valsalin_play_services_vision_CameraSource_ConfigurationCallback_ = global::Android.Runtime.JNINativeWrapper.CreateDelegate (new Func<IntPtr, IntPtr, IntPtr, IntPtr> (n_SetConfigurator_Lcom_valsalin_play_services_vision_CameraSource_ConfigurationCallback_));
				return cb_setConfigurator_Lcom_valsalin_play_services_vision_CameraSource_ConfigurationCallback_;
			}

			/// <summary>
			/// The configurator is borrowed. A Java object with no managed implementation comes
			/// back wrapped in an IConfigurationCallbackInvoker.
			/// </summary>
			static IntPtr n_SetConfigurator_Lcom_valsalin_play_services_vision_CameraSource_ConfigurationCallback_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
			{
				var self = global::Java.Lang.Object.GetObject<CameraSource.Builder> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
				var configurator = global::Java.Lang.Object.GetObject<CameraSource.IConfigurationCallback> (native_p0, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
				return global::Android.Runtime.JNIEnv.ToLocalJniHandle (self.SetConfigurator (configurator));
			}

			/// <summary>
			/// This returns the Builder that Java hands back, which allows chains such as new
			/// Builder(ctx,
			/// det).SetFacing(CameraSource.CameraFacingFront).SetConfigurator(cb).Build().
			/// </summary>
			[global::Android.Runtime.Register ("setConfigurator", "(Lcom/valsalin/play/services/vision/CameraSource$ConfigurationCallback;)Lcom/valsalin/play/services/vision/CameraSource$Builder;", "GetSetConfigurator_Lcom_valsalin_play_services_vision_CameraSource_ConfigurationCallback_Handler")]
			public virtual unsafe CameraSource.Builder SetConfigurator (CameraSource.IConfigurationCallback p0)
			{
				global::Java.Interop.JniArgumentValue* args = stackalloc global::Java.Interop.JniArgumentValue [1];
				// A null configurator is sent as a Java null. A non-null one must derive from
				// Java.Lang.Object for the cast to succeed.
				args [0] = new global::Java.Interop.JniArgumentValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				var reference = _members.InstanceMethods.InvokeVirtualObjectMethod ("setConfigurator.(Lcom/valsalin/play/services/vision/CameraSource$ConfigurationCallback;)Lcom/valsalin/play/services/vision/CameraSource$Builder;", this, args);
				var result = global::Java.Lang.Object.GetObject<CameraSource.Builder> (reference.Handle, global::Android.Runtime.JniHandleOwnership.TransferLocalRef);
				// The configurator wrapper is kept alive until the Java call and result wrapping
				// are done.
				GC.KeepAlive (p0);
				return result;
			}

			/// <summary>
			/// The int parameter makes this delegate Func&lt;IntPtr, IntPtr, int, IntPtr&gt;,
			/// matching (I) followed by an object result.
			/// </summary>
			static Delegate GetSetFacing_IHandler ()
			{
				if (cb_setFacing_I == null)
					cb_setFacing_I = global::Android.Runtime.JNINativeWrapper.CreateDelegate (new Func<IntPtr, IntPtr, int, IntPtr> (n_SetFacing_I));
				return cb_setFacing_I;
			}

			/// <summary>
			/// The int arrives as a value, and the Builder result is returned as a new local
			/// reference.
			/// </summary>
			static IntPtr n_SetFacing_I (IntPtr jnienv, IntPtr native__this, int p0)
			{
				var self = global::Java.Lang.Object.GetObject<CameraSource.Builder> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
				return global::Android.Runtime.JNIEnv.ToLocalJniHandle (self.SetFacing (p0));
			}

			/// <summary>
			/// Any int is forwarded without checking it against the two facing constants, so
			/// SetFacing(2) reaches Java unchanged.
			/// </summary>
			[global::Android.Runtime.Register ("setFacing", "(I)Lcom/valsalin/play/services/vision/CameraSource$Builder;", "GetSetFacing_IHandler")]
			public virtual unsafe CameraSource.Builder SetFacing (int p0)
			{
				global::Java.Interop.JniArgumentValue* args = stackalloc global::Java.Interop.JniArgumentValue [1];
				args [0] = new global::Java.Interop.JniArgumentValue (p0);
				var result = _members.InstanceMethods.InvokeVirtualObjectMethod ("setFacing.(I)Lcom/valsalin/play/services/vision/CameraSource$Builder;", this, args);
				return global::Java.Lang.Object.GetObject<CameraSource.Builder> (result.Handle, global::Android.Runtime.JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// This binds a Java nested class that implements Android's Camera.IPreviewCallback. It is
		/// public and has a virtual OnPreviewFrame, so managed code can subclass it and receive
		/// frames.
		/// </summary>
		[global::Android.Runtime.Register ("com/valsalin/play/services/vision/CameraSource$CameraPreviewCallback", DoNotGenerateAcw = true)]
		public class CameraPreviewCallback : Java.Lang.Object, global::Android.Hardware.Camera.IPreviewCallback
		{
			internal static readonly global::Java.Interop.JniPeerMembers _members = new global::Android.Runtime.XAPeerMembers ("com/valsalin/play/services/vision/CameraSource$CameraPreviewCallback", typeof (CameraSource.CameraPreviewCallback));

			/// <summary>
			/// This is the cached delegate for the single overridable callback, onPreviewFrame.
			/// </summary>
			static Delegate cb_onPreviewFrame_arrayBLandroid_hardware_Camera_;

			internal static IntPtr class_ref {
				get { return _members.JniPeerType.PeerReference.Handle; }
			}

			public override global::Java.Interop.JniPeerMembers JniPeerMembers {
				get { return _members; }
			}

			protected override IntPtr ThresholdClass {
				get { return _members.JniPeerType.PeerReference.Handle; }
			}

			protected override Type ThresholdType {
				get { return _members.ManagedPeerType; }
			}

			/// <summary>
			/// This is the wrapping constructor for Java instances of this callback class.
			/// </summary>
			protected CameraPreviewCallback (IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base (javaReference, transfer)
			{
			}

			/// <summary>
			/// The connector's delegate shape is an Action over environment, receiver, byte array
			/// and Camera.
			/// </summary>
			static Delegate GetOnPreviewFrame_arrayBLandroid_hardware_Camera_Handler ()
			{
				if (cb_onPreviewFrame_arrayBLandroid_hardware_Camera_ == null)
					cb_onPreviewFrame_arrayBLandroid_hardware_Camera_ = global::Android.Runtime.JNINativeWrapper.CreateDelegate (new Action<IntPtr, IntPtr, IntPtr, IntPtr> (n_OnPreviewFrame_arrayBLandroid_hardware_Camera_));
				return cb_onPreviewFrame_arrayBLandroid_hardware_Camera_;
			}

			/// <summary>
			/// GetArray copies the Java bytes into a new managed array without freeing the borrowed
			/// Java reference. After the override runs, CopyArray writes the managed array back, so
			/// any in-place edits reach the Java array. A null array stays null and skips the
			/// copy-back.
			/// </summary>
			static void n_OnPreviewFrame_arrayBLandroid_hardware_Camera_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
			{
				var self = global::Java.Lang.Object.GetObject<CameraSource.CameraPreviewCallback> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
				var data = (byte[]) global::Android.Runtime.JNIEnv.GetArray (native_p0, global::Android.Runtime.JniHandleOwnership.DoNotTransfer, typeof (byte));
				var camera = global::Java.Lang.Object.GetObject<global::Android.Hardware.Camera> (native_p1, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
				self.OnPreviewFrame (data, camera);
				if (data != null)
					global::Android.Runtime.JNIEnv.CopyArray (data, native_p0);
			}

			[global::Android.Runtime.Register ("onPreviewFrame", "([BLandroid/hardware/Camera;)V", "GetOnPreviewFrame_arrayBLandroid_hardware_Camera_Handler")]
			public virtual unsafe void OnPreviewFrame (byte[] p0, global::Android.Hardware.Camera p1)
			{
				IntPtr arrayHandle = global::Android.Runtime.JNIEnv.NewArray (p0);
				try {
					global::Java.Interop.JniArgumentValue* args = stackalloc global::Java.Interop.JniArgumentValue [2];
					args [0] = new global::Java.Interop.JniArgumentValue (arrayHandle);
					// A null Camera is sent as a Java null. A non-null Camera's own handle is
					// passed.
					args [1] = new global::Java.Interop.JniArgumentValue (p1 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p1).Handle);
					_members.InstanceMethods.InvokeVirtualVoidMethod ("onPreviewFrame.([BLandroid/hardware/Camera;)V", this, args);
				} finally {
					// The copy-back, the deletion of the local array reference and the keep-alives
					// happen only when p0 is not null.
					if (p0 != null) {
						global::Android.Runtime.JNIEnv.CopyArray (arrayHandle, p0);
						global::Android.Runtime.JNIEnv.DeleteLocalRef (arrayHandle);
						GC.KeepAlive (p0);
						GC.KeepAlive (p1);
					}
				}
			}
		}

		/// <summary>
		/// This internal wrapper stands in for a Java ConfigurationCallback that has no managed
		/// peer. Its Register name matches the interface's Java name, and it calls the Java method
		/// through raw JNI.
		/// </summary>
		[global::Android.Runtime.Register ("com/valsalin/play/services/vision/CameraSource$ConfigurationCallback", DoNotGenerateAcw = true)]
		internal class IConfigurationCallbackInvoker : global::Java.Lang.Object, CameraSource.IConfigurationCallback
		{
			/// <summary>
			/// This uses Java.Interop.JniPeerMembers directly. In this class, only Validate's
			/// instance check and the JniPeerMembers and ThresholdType properties rely on it.
			/// </summary>
			internal static readonly global::Java.Interop.JniPeerMembers _members = new global::Java.Interop.JniPeerMembers ("com/valsalin/play/services/vision/CameraSource$ConfigurationCallback", typeof (CameraSource.IConfigurationCallbackInvoker));

			/// <summary>
			/// This per-instance global reference to the wrapped object's actual runtime class
			/// belongs to the invoker. It is released in Dispose.
			/// </summary>
			IntPtr class_ref;
			static Delegate cb_configure_Landroid_hardware_Camera_;
			/// <summary>
			/// The method ID is cached per instance and resolved against class_ref on the first
			/// Configure call.
			/// </summary>
			IntPtr id_configure_Landroid_hardware_Camera_;

			/// <summary>
			/// This is the interface's class handle, used only to check incoming handles in
			/// Validate.
			/// </summary>
			static IntPtr java_class_ref {
				get { return _members.JniPeerType.PeerReference.Handle; }
			}

			public override global::Java.Interop.JniPeerMembers JniPeerMembers {
				get { return _members; }
			}

			/// <summary>
			/// Dispatch is judged against the wrapped object's own class, not against the
			/// interface.
			/// </summary>
			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}

			protected override Type ThresholdType {
				get { return _members.ManagedPeerType; }
			}

			/// <summary>
			/// This static helper returns the existing peer for a handle, or one built by the
			/// runtime, typed as the interface.
			/// </summary>
			public static CameraSource.IConfigurationCallback GetObject (IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer)
			{
				return global::Java.Lang.Object.GetObject<CameraSource.IConfigurationCallback> (handle, transfer);
			}

			/// <summary>
			/// Validate runs inside the base-constructor argument list, before any state is stored.
			/// A handle whose object does not implement the Java interface therefore throws
			/// InvalidCastException, naming both types, and no wrapper is created.
			/// </summary>
			static IntPtr Validate (IntPtr handle)
			{
				if (!global::Android.Runtime.JNIEnv.IsInstanceOf (handle, java_class_ref))
					throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						global::Android.Runtime.JNIEnv.GetClassNameFromInstance (handle), "com.valsalin.play.services.vision.CameraSource.ConfigurationCallback"));
				return handle;
			}

			/// <summary>
			/// The global class reference is deleted at most once: zeroing it makes a repeated
			/// Dispose skip the delete. base.Dispose then handles the object's own handle.
			/// </summary>
			protected override void Dispose (bool disposing)
			{
				if (class_ref != IntPtr.Zero)
					global::Android.Runtime.JNIEnv.DeleteGlobalRef (class_ref);
				class_ref = IntPtr.Zero;
				base.Dispose (disposing);
			}

			/// <summary>
			/// GetObjectClass returns a local reference that is valid only in the current native
			/// frame. It is promoted to a global reference so it survives across calls and threads,
			/// and the local one is then freed so it does not occupy a local reference slot.
			/// </summary>
			public IConfigurationCallbackInvoker (IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base (Validate (handle), transfer)
			{
				IntPtr localRef = global::Android.Runtime.JNIEnv.GetObjectClass (Handle);
				class_ref = global::Android.Runtime.JNIEnv.NewGlobalRef (localRef);
				global::Android.Runtime.JNIEnv.DeleteLocalRef (localRef);
			}

			/// <summary>
			/// This is the connector that the interface's Register attribute names for configure,
			/// used when managed code implements IConfigurationCallback.
			/// </summary>
			static Delegate GetConfigure_Landroid_hardware_Camera_Handler ()
			{
				if (cb_configure_Landroid_hardware_Camera_ == null)
					cb_configure_Landroid_hardware_Camera_ = global::Android.Runtime.JNINativeWrapper.CreateDelegate (new Func<IntPtr, IntPtr, IntPtr, IntPtr> (n_Configure_Landroid_hardware_Camera_));
				return cb_configure_Landroid_hardware_Camera_;
			}

			/// <summary>
			/// This is the entry point from Java into a managed IConfigurationCallback. The Camera
			/// that the implementation returns goes back to Java as a new local reference.
			/// </summary>
			static IntPtr n_Configure_Landroid_hardware_Camera_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
			{
				var self = global::Java.Lang.Object.GetObject<CameraSource.IConfigurationCallback> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
				var camera = global::Java.Lang.Object.GetObject<global::Android.Hardware.Camera> (native_p0, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
				return global::Android.Runtime.JNIEnv.ToLocalJniHandle (self.Configure (camera));
			}

			/// <summary>
			/// GetMethodID is looked up lazily against the wrapped object's class. The call uses
			/// the JValue and CallObjectMethod route instead of _members, and the returned Camera
			/// wrapper takes over the local reference.
			/// </summary>
			public unsafe global::Android.Hardware.Camera Configure (global::Android.Hardware.Camera p0)
			{
				if (id_configure_Landroid_hardware_Camera_ == IntPtr.Zero)
					id_configure_Landroid_hardware_Camera_ = global::Android.Runtime.JNIEnv.GetMethodID (class_ref, "configure", "(Landroid/hardware/Camera;)Landroid/hardware/Camera;");
				global::Android.Runtime.JValue* args = stackalloc global::Android.Runtime.JValue [1];
				// A null camera is sent as a Java null.
				args [0] = new global::Android.Runtime.JValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				return global::Java.Lang.Object.GetObject<global::Android.Hardware.Camera> (global::Android.Runtime.JNIEnv.CallObjectMethod (Handle, id_configure_Landroid_hardware_Camera_, args), global::Android.Runtime.JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// This binds a Java Runnable nested in CameraSource. Run forwards to Java run(), and a
		/// managed subclass can override Run so that Java threads running the object end up in
		/// managed code.
		/// </summary>
		[global::Android.Runtime.Register ("com/valsalin/play/services/vision/CameraSource$FrameProcessingRunnable", DoNotGenerateAcw = true)]
		public class FrameProcessingRunnable : global::Java.Lang.Object, global::Java.Lang.IRunnable
		{
			internal static readonly global::Java.Interop.JniPeerMembers _members = new global::Android.Runtime.XAPeerMembers ("com/valsalin/play/services/vision/CameraSource$FrameProcessingRunnable", typeof (CameraSource.FrameProcessingRunnable));

			/// <summary>
			/// This is the cached delegate for the only overridable member, run.
			/// </summary>
			static Delegate cb_run;

			internal static IntPtr class_ref {
				get { return _members.JniPeerType.PeerReference.Handle; }
			}

			public override global::Java.Interop.JniPeerMembers JniPeerMembers {
				get { return _members; }
			}

			protected override IntPtr ThresholdClass {
				get { return _members.JniPeerType.PeerReference.Handle; }
			}

			protected override Type ThresholdType {
				get { return _members.ManagedPeerType; }
			}

			protected FrameProcessingRunnable (IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base (javaReference, transfer)
			{
			}

			static Delegate GetRunHandler ()
			{
				if (cb_run == null)
					cb_run = global::Android.Runtime.JNINativeWrapper.CreateDelegate (new Action<IntPtr, IntPtr> (n_Run));
				return cb_run;
			}

			/// <summary>
			/// When Java runs an instance of a managed subclass, control arrives here and Run
			/// dispatches to the override.
			/// </summary>
			static void n_Run (IntPtr jnienv, IntPtr native__this)
			{
				var self = global::Java.Lang.Object.GetObject<CameraSource.FrameProcessingRunnable> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
				self.Run ();
			}

			/// <summary>
			/// Run is public and virtual, so calling it directly from managed code executes the
			/// Java run() on the calling thread.
			/// </summary>
			[global::Android.Runtime.Register ("run", "()V", "GetRunHandler")]
			public virtual unsafe void Run ()
			{
				_members.InstanceMethods.InvokeVirtualVoidMethod ("run.()V", this, null);
			}
		}

		/// <summary>
		/// This internal wrapper stands in for a Java PictureCallback that has no managed peer. It
		/// caches its class reference and method ID per instance, as IConfigurationCallbackInvoker
		/// does.
		/// </summary>
		[global::Android.Runtime.Register ("com/valsalin/play/services/vision/CameraSource$PictureCallback", DoNotGenerateAcw = true)]
		internal class IPictureCallbackInvoker : global::Java.Lang.Object, CameraSource.IPictureCallback
		{
			internal static readonly global::Java.Interop.JniPeerMembers _members = new global::Java.Interop.JniPeerMembers ("com/valsalin/play/services/vision/CameraSource$PictureCallback", typeof (CameraSource.IPictureCallbackInvoker));

			/// <summary>
			/// This global reference to the wrapped object's class is created in the constructor
			/// and deleted in Dispose.
			/// </summary>
			IntPtr class_ref;
			static Delegate cb_onPictureTaken_arrayB;
			/// <summary>
			/// The method ID is resolved on the first OnPictureTaken call and then reused.
			/// </summary>
			IntPtr id_onPictureTaken_arrayB;

			static IntPtr java_class_ref {
				get { return _members.JniPeerType.PeerReference.Handle; }
			}

			public override global::Java.Interop.JniPeerMembers JniPeerMembers {
				get { return _members; }
			}

			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}

			protected override Type ThresholdType {
				get { return _members.ManagedPeerType; }
			}

			public static CameraSource.IPictureCallback GetObject (IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer)
			{
				return global::Java.Lang.Object.GetObject<CameraSource.IPictureCallback> (handle, transfer);
			}

			/// <summary>
			/// A handle whose object does not implement the Java PictureCallback interface is
			/// rejected with InvalidCastException before the base constructor stores it.
			/// </summary>
			static IntPtr Validate (IntPtr handle)
			{
				if (!global::Android.Runtime.JNIEnv.IsInstanceOf (handle, java_class_ref))
					throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						global::Android.Runtime.JNIEnv.GetClassNameFromInstance (handle), "com.valsalin.play.services.vision.CameraSource.PictureCallback"));
				return handle;
			}

			/// <summary>
			/// The class reference is deleted once and then zeroed, so repeated disposal is
			/// harmless.
			/// </summary>
			protected override void Dispose (bool disposing)
			{
				if (class_ref != IntPtr.Zero)
					global::Android.Runtime.JNIEnv.DeleteGlobalRef (class_ref);
				class_ref = IntPtr.Zero;
				base.Dispose (disposing);
			}

			/// <summary>
			/// The local class reference is promoted to a global reference and then released, as in
			/// the other invokers.
			/// </summary>
			public IPictureCallbackInvoker (IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base (Validate (handle), transfer)
			{
				IntPtr localRef = global::Android.Runtime.JNIEnv.GetObjectClass (Handle);
				class_ref = global::Android.Runtime.JNIEnv.NewGlobalRef (localRef);
				global::Android.Runtime.JNIEnv.DeleteLocalRef (localRef);
			}

			static Delegate GetOnPictureTaken_arrayBHandler ()
			{
				if (cb_onPictureTaken_arrayB == null)
					cb_onPictureTaken_arrayB = global::Android.Runtime.JNINativeWrapper.CreateDelegate (new Action<IntPtr, IntPtr, IntPtr> (n_OnPictureTaken_arrayB));
				return cb_onPictureTaken_arrayB;
			}

			/// <summary>
			/// The Java bytes are copied into a managed array for the implementation, and after it
			/// returns they are copied back so that edits reach Java. Null skips the copy-back.
			/// </summary>
			static void n_OnPictureTaken_arrayB (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
			{
				var self = global::Java.Lang.Object.GetObject<CameraSource.IPictureCallback> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
				var data = (byte[]) global::Android.Runtime.JNIEnv.GetArray (native_p0, global::Android.Runtime.JniHandleOwnership.DoNotTransfer, typeof (byte));
				self.OnPictureTaken (data);
				if (data != null)
					global::Android.Runtime.JNIEnv.CopyArray (data, native_p0);
			}

			/// <summary>
			/// p0 is copied into a new Java array, the Java method is called, and the bytes are
			/// copied back into p0 before the local array reference is deleted.
			/// </summary>
			public unsafe void OnPictureTaken (byte[] p0)
			{
				if (id_onPictureTaken_arrayB == IntPtr.Zero)
					id_onPictureTaken_arrayB = global::Android.Runtime.JNIEnv.GetMethodID (class_ref, "onPictureTaken", "([B)V");
				IntPtr arrayHandle = global::Android.Runtime.JNIEnv.NewArray (p0);
				global::Android.Runtime.JValue* args = stackalloc global::Android.Runtime.JValue [1];
				args [0] = new global::Android.Runtime.JValue (arrayHandle);
				global::Android.Runtime.JNIEnv.CallVoidMethod (Handle, id_onPictureTaken_arrayB, args);
				if (p0 != null) {
					global::Android.Runtime.JNIEnv.CopyArray (arrayHandle, p0);
					global::Android.Runtime.JNIEnv.DeleteLocalRef (arrayHandle);
				}
			}
		}

		/// <summary>
		/// This binds a Java class implementing Android's two-argument Camera.IPictureCallback. It
		/// is distinct from CameraSource.IPictureCallback, whose callback takes only the byte
		/// array.
		/// </summary>
		[global::Android.Runtime.Register ("com/valsalin/play/services/vision/CameraSource$PictureDoneCallback", DoNotGenerateAcw = true)]
		public class PictureDoneCallback : Java.Lang.Object, global::Android.Hardware.Camera.IPictureCallback
		{
			internal static readonly global::Java.Interop.JniPeerMembers _members = new global::Android.Runtime.XAPeerMembers ("com/valsalin/play/services/vision/CameraSource$PictureDoneCallback", typeof (CameraSource.PictureDoneCallback));

			/// <summary>
			/// This is the cached delegate for onPictureTaken with a byte array and a Camera.
			/// </summary>
			static Delegate cb_onPictureTaken_arrayBLandroid_hardware_Camera_;

			internal static IntPtr class_ref {
				get { return _members.JniPeerType.PeerReference.Handle; }
			}

			public override global::Java.Interop.JniPeerMembers JniPeerMembers {
				get { return _members; }
			}

			protected override IntPtr ThresholdClass {
				get { return _members.JniPeerType.PeerReference.Handle; }
			}

			protected override Type ThresholdType {
				get { return _members.ManagedPeerType; }
			}

			protected PictureDoneCallback (IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base (javaReference, transfer)
			{
			}

			static Delegate GetOnPictureTaken_arrayBLandroid_hardware_Camera_Handler ()
			{
				if (cb_onPictureTaken_arrayBLandroid_hardware_Camera_ == null)
					cb_onPictureTaken_arrayBLandroid_hardware_Camera_ = global::Android.Runtime.JNINativeWrapper.CreateDelegate (new Action<IntPtr, IntPtr, IntPtr, IntPtr> (n_OnPictureTaken_arrayBLandroid_hardware_Camera_));
				return cb_onPictureTaken_arrayBLandroid_hardware_Camera_;
			}

			/// <summary>
			/// The marshaling matches the preview callback: the byte array is copied into managed
			/// code, the override runs, and a non-null array is copied back to Java.
			/// </summary>
			static void n_OnPictureTaken_arrayBLandroid_hardware_Camera_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
			{
				var self = global::Java.Lang.Object.GetObject<CameraSource.PictureDoneCallback> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
				var data = (byte[]) global::Android.Runtime.JNIEnv.GetArray (native_p0, global::Android.Runtime.JniHandleOwnership.DoNotTransfer, typeof (byte));
				var camera = global::Java.Lang.Object.GetObject<global::Android.Hardware.Camera> (native_p1, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
				self.OnPictureTaken (data, camera);
				if (data != null)
					global::Android.Runtime.JNIEnv.CopyArray (data, native_p0);
			}

			[global::Android.Runtime.Register ("onPictureTaken", "([BLandroid/hardware/Camera;)V", "GetOnPictureTaken_arrayBLandroid_hardware_Camera_Handler")]
			public virtual unsafe void OnPictureTaken (byte[] p0, global::Android.Hardware.Camera p1)
			{
				IntPtr arrayHandle = global::Android.Runtime.JNIEnv.NewArray (p0);
				try {
					global::Java.Interop.JniArgumentValue* args = stackalloc global::Java.Interop.JniArgumentValue [2];
					args [0] = new global::Java.Interop.JniArgumentValue (arrayHandle);
					// The Camera argument is sent as a Java null when p1 is null.
					args [1] = new global::Java.Interop.JniArgumentValue (p1 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p1).Handle);
					_members.InstanceMethods.InvokeVirtualVoidMethod ("onPictureTaken.([BLandroid/hardware/Camera;)V", this, args);
				} finally {
					if (p0 != null) {
						global::Android.Runtime.JNIEnv.CopyArray (arrayHandle, p0);
						global::Android.Runtime.JNIEnv.DeleteLocalRef (arrayHandle);
						GC.KeepAlive (p0);
						GC.KeepAlive (p1);
					}
				}
			}
		}

		/// <summary>
		/// This binds a Java class implementing Android's Camera.IShutterCallback. It is distinct
		/// from CameraSource.IShutterCallback, although both have an OnShutter with no arguments.
		/// </summary>
		[global::Android.Runtime.Register ("com/valsalin/play/services/vision/CameraSource$PictureStartCallback", DoNotGenerateAcw = true)]
		public class PictureStartCallback : Java.Lang.Object, global::Android.Hardware.Camera.IShutterCallback
		{
			internal static readonly global::Java.Interop.JniPeerMembers _members = new global::Android.Runtime.XAPeerMembers ("com/valsalin/play/services/vision/CameraSource$PictureStartCallback", typeof (CameraSource.PictureStartCallback));

			/// <summary>
			/// This is the cached delegate for onShutter, used only when a managed subclass
			/// overrides it.
			/// </summary>
			static Delegate cb_onShutter;

			internal static IntPtr class_ref {
				get { return _members.JniPeerType.PeerReference.Handle; }
			}

			public override global::Java.Interop.JniPeerMembers JniPeerMembers {
				get { return _members; }
			}

			protected override IntPtr ThresholdClass {
				get { return _members.JniPeerType.PeerReference.Handle; }
			}

			protected override Type ThresholdType {
				get { return _members.ManagedPeerType; }
			}

			protected PictureStartCallback (IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base (javaReference, transfer)
			{
			}

			static Delegate GetOnShutterHandler ()
			{
				if (cb_onShutter == null)
					cb_onShutter = global::Android.Runtime.JNINativeWrapper.CreateDelegate (new Action<IntPtr, IntPtr> (n_OnShutter));
				return cb_onShutter;
			}

			static void n_OnShutter (IntPtr jnienv, IntPtr native__this)
			{
				var self = global::Java.Lang.Object.GetObject<CameraSource.PictureStartCallback> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
				self.OnShutter ();
			}

			/// <summary>
			/// This forwards to Java onShutter(). There are no arguments, so null is passed for the
			/// argument buffer.
			/// </summary>
			[global::Android.Runtime.Register ("onShutter", "()V", "GetOnShutterHandler")]
			public virtual unsafe void OnShutter ()
			{
				_members.InstanceMethods.InvokeVirtualVoidMethod ("onShutter.()V", this, null);
			}
		}

		/// <summary>
		/// This internal wrapper stands in for a Java ShutterCallback with no managed peer. It is
		/// used, for example, when Java hands one to TakePicture's managed override.
		/// </summary>
		[global::Android.Runtime.Register ("com/valsalin/play/services/vision/CameraSource$ShutterCallback", DoNotGenerateAcw = true)]
		internal class IShutterCallbackInvoker : global::Java.Lang.Object, CameraSource.IShutterCallback
		{
			internal static readonly global::Java.Interop.JniPeerMembers _members = new global::Java.Interop.JniPeerMembers ("com/valsalin/play/services/vision/CameraSource$ShutterCallback", typeof (CameraSource.IShutterCallbackInvoker));

			/// <summary>
			/// This global reference to the wrapped object's class is owned here and released in
			/// Dispose.
			/// </summary>
			IntPtr class_ref;
			static Delegate cb_onShutter;
			IntPtr id_onShutter;

			static IntPtr java_class_ref {
				get { return _members.JniPeerType.PeerReference.Handle; }
			}

			public override global::Java.Interop.JniPeerMembers JniPeerMembers {
				get { return _members; }
			}

			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}

			protected override Type ThresholdType {
				get { return _members.ManagedPeerType; }
			}

			public static CameraSource.IShutterCallback GetObject (IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer)
			{
				return global::Java.Lang.Object.GetObject<CameraSource.IShutterCallback> (handle, transfer);
			}

			/// <summary>
			/// The instance check against the interface's class throws InvalidCastException for a
			/// mismatched handle, so no wrapper is ever created around the wrong type.
			/// </summary>
			static IntPtr Validate (IntPtr handle)
			{
				if (!global::Android.Runtime.JNIEnv.IsInstanceOf (handle, java_class_ref))
					throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						global::Android.Runtime.JNIEnv.GetClassNameFromInstance (handle), "com.valsalin.play.services.vision.CameraSource.ShutterCallback"));
				return handle;
			}

			protected override void Dispose (bool disposing)
			{
				if (class_ref != IntPtr.Zero)
					global::Android.Runtime.JNIEnv.DeleteGlobalRef (class_ref);
				class_ref = IntPtr.Zero;
				base.Dispose (disposing);
			}

			/// <summary>
			/// The class is resolved from the actual object rather than the interface, so
			/// GetMethodID finds the implementing class's onShutter.
			/// </summary>
			public IShutterCallbackInvoker (IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base (Validate (handle), transfer)
			{
				IntPtr localRef = global::Android.Runtime.JNIEnv.GetObjectClass (Handle);
				class_ref = global::Android.Runtime.JNIEnv.NewGlobalRef (localRef);
				global::Android.Runtime.JNIEnv.DeleteLocalRef (localRef);
			}

			static Delegate GetOnShutterHandler ()
			{
				if (cb_onShutter == null)
					cb_onShutter = global::Android.Runtime.JNINativeWrapper.CreateDelegate (new Action<IntPtr, IntPtr> (n_OnShutter));
				return cb_onShutter;
			}

			/// <summary>
			/// This is the entry point from Java when managed code implements IShutterCallback.
			/// </summary>
			static void n_OnShutter (IntPtr jnienv, IntPtr native__this)
			{
				var self = global::Java.Lang.Object.GetObject<CameraSource.IShutterCallback> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
				self.OnShutter ();
			}

			/// <summary>
			/// The method ID is resolved once. With no arguments, CallVoidMethod is called without
			/// an argument buffer.
			/// </summary>
			public void OnShutter ()
			{
				if (id_onShutter == IntPtr.Zero)
					id_onShutter = global::Android.Runtime.JNIEnv.GetMethodID (class_ref, "onShutter", "()V");
				global::Android.Runtime.JNIEnv.CallVoidMethod (Handle, id_onShutter);
			}
		}

		/// <summary>
		/// The third Register argument names the invoker that the runtime builds when a Java object
		/// implementing this interface reaches managed code without a peer. Because implementations
		/// are cast to Java.Lang.Object before being passed to Java, a managed implementation
		/// should derive from that class.
		/// </summary>
		[global::Android.Runtime.Register ("com/valsalin/play/services/vision/CameraSource$ConfigurationCallback", "", "Com.Valsalin.Play.Services.Vision.CameraSource/IConfigurationCallbackInvoker")]
		public interface IConfigurationCallback : global::Android.Runtime.IJavaObject, IDisposable
		{
			/// <summary>
			/// The connector string gives the handler's name and the type and assembly that hold
			/// it, here IConfigurationCallbackInvoker in the CameraSourceBindings assembly.
			/// </summary>
			[global::Android.Runtime.Register ("configure", "(Landroid/hardware/Camera;)Landroid/hardware/Camera;", "GetConfigure_Landroid_hardware_Camera_Handler:Com.Valsalin.Play.Services.Vision.CameraSource/IConfigurationCallbackInvoker, CameraSourceBindings")]
			global::Android.Hardware.Camera Configure (global::Android.Hardware.Camera p0);
		}

		/// <summary>
		/// This interface follows the same pattern; its fallback for Java implementations without a
		/// managed peer is IPictureCallbackInvoker.
		/// </summary>
		[global::Android.Runtime.Register ("com/valsalin/play/services/vision/CameraSource$PictureCallback", "", "Com.Valsalin.Play.Services.Vision.CameraSource/IPictureCallbackInvoker")]
		public interface IPictureCallback : global::Android.Runtime.IJavaObject, IDisposable
		{
			/// <summary>
			/// The connector for onPictureTaken lives in IPictureCallbackInvoker. The byte array is
			/// copied across on each call.
			/// </summary>
			[global::Android.Runtime.Register ("onPictureTaken", "([B)V", "GetOnPictureTaken_arrayBHandler:Com.Valsalin.Play.Services.Vision.CameraSource/IPictureCallbackInvoker, CameraSourceBindings")]
			void OnPictureTaken (byte[] p0);
		}

		/// <summary>
		/// This interface's fallback wrapper for Java-side implementations is
		/// IShutterCallbackInvoker.
		/// </summary>
		[global::Android.Runtime.Register ("com/valsalin/play/services/vision/CameraSource$ShutterCallback", "", "Com.Valsalin.Play.Services.Vision.CameraSource/IShutterCallbackInvoker")]
		public interface IShutterCallback : global::Android.Runtime.IJavaObject, IDisposable
		{
			/// <summary>
			/// The connector for onShutter is GetOnShutterHandler in IShutterCallbackInvoker, in
			/// the CameraSourceBindings assembly.
			/// </summary>
			[global::Android.Runtime.Register ("onShutter", "()V", "GetOnShutterHandler:Com.Valsalin.Play.Services.Vision.CameraSource/IShutterCallbackInvoker, CameraSourceBindings")]
			void OnShutter ();
		}
	}
}
