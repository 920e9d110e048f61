using System;

// Helper class that provides a shorthand attribute to use to indicate C callbacks used by Mono/IL2CPP AOT.
// 
// AOT back-ends need to generate special callback stubs for managed methods that will be called back from native code,
// and they need to know which methods are going to be called back from native code ahead of time.
// Methods that get called back from native code need to be marked with MonoPInvokeCallbackAttribute.
//
// This attribute is a no-operation for the .NET backends that don't need these special callback stubs.
public sealed class MonoPInvokeCallbackAttribute : Attribute
{
	/// <summary>
	/// The type argument is taken only so the attribute can be written with a delegate type;
	/// nothing is stored.
	/// </summary>
	public MonoPInvokeCallbackAttribute(Type type)
	{
	}
}
