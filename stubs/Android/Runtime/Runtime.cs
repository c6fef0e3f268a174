// Stand-in for Android.Runtime and Java.Interop of Mono.Android: the JNI handle types that the
// managed peers' constructors name, and the resource id table update that the designer calls.
using System;

namespace Android.Runtime
{
	public enum JniHandleOwnership
	{
		DoNotTransfer = 0,
		TransferLocalRef = 1,
		TransferGlobalRef = 2
	}

	public static class ResourceIdManager
	{
		/// <summary>The ids in the designer classes are final here, so there is nothing to update.</summary>
		public static void UpdateIdValues()
		{
		}
	}

	/// <summary>Marks an int that the Java API declares as an enum.</summary>
	[AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
	public sealed class GeneratedEnumAttribute : Attribute
	{
	}
}

namespace Java.Interop
{
	/// <summary>Marks a static member exported to Java under a field name (Parcelable CREATOR).</summary>
	[AttributeUsage(AttributeTargets.Method | AttributeTargets.Property, AllowMultiple = false)]
	public sealed class ExportFieldAttribute : Attribute
	{
		public ExportFieldAttribute(string name)
		{
			Name = name;
		}

		public string Name { get; }
	}
}
