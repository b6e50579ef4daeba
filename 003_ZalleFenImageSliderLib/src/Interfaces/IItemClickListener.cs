using System;
using Android.Runtime;

namespace ZalleFen.ImageSliderLib.Interfaces
{
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.zallefen.imageslider.interfaces']/interface[@name='ItemClickListener']"
	[Register ("com/zallefen/imageslider/interfaces/ItemClickListener", "", "ZalleFen.ImageSliderLib.Interfaces.IItemClickListenerInvoker")]
	public interface IItemClickListener : IJavaObject, IDisposable
	{

		// Metadata.xml XPath method reference: path="/api/package[@name='com.zallefen.imageslider.interfaces']/interface[@name='ItemClickListener']/method[@name='onItemSelected' and count(parameter)=1 and parameter[1][@type='int']]"
		[Register ("onItemSelected", "(I)V", "GetOnItemSelected_IHandler:ZalleFen.ImageSliderLib.Interfaces.IItemClickListenerInvoker, LorvoRix")]
		void OnItemSelected (int position);

	}
}
