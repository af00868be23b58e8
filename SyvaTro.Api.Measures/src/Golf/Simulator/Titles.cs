using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Resources;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
#pragma warning disable 1591

namespace SyvaTro.Api.Measures.Golf.Simulator
{
	[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
	[DebuggerNonUserCode]
	public class Titles
	{
		private static ResourceManager resourceMan;
		
		private static CultureInfo resourceCulture;
		
		internal Titles()
		{
		}
		
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public static ResourceManager ResourceManager
		{
			get
			{
				if (ReferenceEquals(resourceMan, null))
				{
					ResourceManager manager = new ResourceManager("SyvaTro.Api.Measures.Golf.Simulator.Titles", typeof(Titles).Assembly);
					resourceMan = manager;
				}
				return resourceMan;
			}
		}
		
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public static CultureInfo Culture
		{
			get
			{
				return resourceCulture;
			}
			set
			{
				resourceCulture = value;
			}
		}
		
		public static string CarryActual
		{
			get
			{
				return ResourceManager.GetString("CarryActual", resourceCulture);
			}
		}
		
		public static string TotalActual
		{
			get
			{
				return ResourceManager.GetString("TotalActual", resourceCulture);
			}
		}
		
		public static string TargetDistance
		{
			get
			{
				return ResourceManager.GetString("TargetDistance", resourceCulture);
			}
		}
	}
}

#pragma warning restore 1591
