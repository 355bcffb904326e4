using System;

public static class DelegateNameExtensions
{
    /// <summary>
    /// The method's name, for StartCoroutine(string) and StopCoroutine(string).
    /// </summary>
    public static string GetFunctionName(this Delegate d)
    {
        return d.Method.Name;
    }
}
