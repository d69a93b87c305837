namespace Lanbedex.Dralelix.BusinessObjectModel
{
	/// <summary>
	/// A strongly-typed resource class, for looking up localized strings, etc.
	/// </summary>
	[System.CodeDom.Compiler.GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
	[System.Diagnostics.DebuggerNonUserCode]
	internal class Test
	{
		private static System.Resources.ResourceManager resourceMan;

		private static System.Globalization.CultureInfo resourceCulture;

		internal Test()
		{
		}

		/// <summary>
		/// Returns the cached ResourceManager instance used by this class.
		/// </summary>
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static System.Resources.ResourceManager ResourceManager
		{
			get
			{
				if(object.ReferenceEquals(resourceMan, null))
				{
					System.Resources.ResourceManager temp=new System.Resources.ResourceManager("Lanbedex.Dralelix.BusinessObjectModel.Test", typeof(Test).Assembly);
					resourceMan=temp;
				}
				return resourceMan;
			}
		}

		/// <summary>
		/// Overrides the current thread's CurrentUICulture property for all
		/// resource lookups using this strongly typed resource class.
		/// </summary>
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static System.Globalization.CultureInfo Culture
		{
			get
			{
				return resourceCulture;
			}
			set
			{
				resourceCulture=value;
			}
		}

		internal static string DefaultEquipmentImage
		{
			get
			{
				return ResourceManager.GetString("DefaultEquipmentImage", resourceCulture);
			}
		}

		internal static System.Drawing.Bitmap DumpTruckSmall
		{
			get
			{
				object obj=ResourceManager.GetObject("DumpTruckSmall", resourceCulture);
				return (System.Drawing.Bitmap)obj;
			}
		}
	}
}
