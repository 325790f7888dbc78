// Stands in for the outside helper that calls a reflected method quickly; here a plain reflection call.
using System.Reflection;

public static class DelegateSupport
{
	public static object FastInvoke(MethodInfo method, object target, object[] parameters)
	{
		return method.Invoke(target, parameters);
	}
}
