#pragma warning disable 1591

namespace GalmeLio.Droid
{
	/// <summary>
	/// Resource designer - adds support for XML resources that need to be accessible to Forms
	/// </summary>
	public partial class Resource
	{
		public partial class Style
		{
			private Style()
			{
			}

			static Style()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
		}
	}
}
#pragma warning restore 1591
