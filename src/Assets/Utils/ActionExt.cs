/*
 * Invokes a delegate only when it is non-null, so raising an event with no subscribers does
 * nothing instead of throwing NullReferenceException. The overloads cover zero to three arguments.
 */
using System;

public static class ActionExt
{
	public static void Raise(this Action action)
	{
		if (action != null) {
			action();
		}
	}
	
	public static void Raise<T1>(this Action<T1> action,T1 value1)
	{
		if (action != null) {
			action(value1);
		}
	}
	
	public static void Raise<T1,T2>(this Action<T1,T2> action,T1 value1,T2 value2)
	{
		if (action != null) {
			action(value1,value2);
		}
	}
	
	public static void Raise<T1,T2,T3>(this Action<T1,T2,T3> action,T1 value1,T2 value2,T3 value3)
	{
		if (action != null) {
			action(value1,value2,value3);
		}
	}
}
