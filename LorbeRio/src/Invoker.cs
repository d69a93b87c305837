using System;
using System.Reflection;

namespace LorbeRio
{
	/// <summary>
	/// This Class is Used for Invocation in RPC by NetRemoting
	/// </summary>
	public class Invoker
	{
		/// <summary>
		/// Builds a new instance through the parameterless constructor on every call, so no object
		/// state carries over between calls.
		/// </summary>
		public static object InvokeMember(Type t, string methodName, object[] parms)
		{
			//Creating an instance of the Object
			object obj=Activator.CreateInstance(t);

			//Invoking a method in that object
			return t.InvokeMember(methodName, BindingFlags.InvokeMethod, null, obj, parms);
		}
		/// <summary>
		/// Calls the method on the given instance, so its state persists across calls.
		/// </summary>
		public static object InvokeMember(object obj, string methodName, object[] parms)
		{
			Type t = obj.GetType();
			
			//Invoking a method in that object
			return t.InvokeMember(methodName, BindingFlags.InvokeMethod, null, obj, parms);
		}	
	}
}
