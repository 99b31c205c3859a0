#pragma warning disable 1591

namespace GalmeLio.Droid
{
	/// <summary>
	/// Resource designer - adds support for XML resources that need to be accessible to Forms
	/// </summary>
	[System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "13.2.1.111")]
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
