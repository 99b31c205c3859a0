#pragma warning disable 1591

namespace GalmeLio.Droid {
	
	public partial class Resource {
		
		public partial class Drawable {
			
			// aapt resource value: 0x7f080000
			public const int at_destination = 2131230720;
			
			// aapt resource value: 0x7f080001
			public const int completed_flight = 2131230721;
			
			// aapt resource value: 0x7f080002
			public const int completed_task = 2131230722;
			
			// aapt resource value: 0x7f080003
			public const int final_destination = 2131230723;
			
			// aapt resource value: 0x7f080004
			public const int ic_notification = 2131230724;
			
			// aapt resource value: 0x7f080005
			public const int next_flight = 2131230725;
			
			// aapt resource value: 0x7f080006
			public const int next_task = 2131230726;
			
			// aapt resource value: 0x7f080007
			public const int outstanding_task = 2131230727;
			
			// aapt resource value: 0x7f080008
			public const int vehicle_pin = 2131230728;
			
			static Drawable() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Drawable() {
			}
		}
	}
}
#pragma warning restore 1591
