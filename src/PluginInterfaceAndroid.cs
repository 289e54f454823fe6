/*
 * Declares Android helpers that call Java code by class and function name, and each one branches
 * on whether any arguments were passed. Both branches of every helper are empty. The non-generic
 * helpers therefore have no effect, and the generic ones return default(T), which is null, zero or
 * false.
 */
using UnityEngine;
using UnityEngine.Advertisements;
public class PluginInterfaceAndroid : PluginInterface
{
    private void CallNativeCode(string javaClass, string functionName, params object[] args)
    {
        if (args.Length > 0)
        {
        }
        else
        {
        }
    }
    private T CallNativeCode<T>(string javaClass, string functionName, params object[] args)
    {
        if (args.Length > 0)
        {
        }
        else
        {
        }

        return default(T);
    }
    private void CallStaticNativeCode(string javaClass, string functionName, params object[] args)
    {
        if (args.Length > 0)
        {
        }
        else
        {
        }
    }
    private T CallStaticNativeCode<T>(string javaClass, string functionName)
    {
        // Passing an empty array sends the call down the no-arguments branch of the params
        // overload.
        return CallStaticNativeCode<T>(javaClass, functionName, new object[] { });
    }
    private T CallStaticNativeCode<T>(string javaClass, string functionName, params object[] args)
    {
        if (args.Length > 0)
        {
        }
        else
        {
        }

        return default(T);
    }
}
