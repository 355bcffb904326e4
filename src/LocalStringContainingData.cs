/*
 * Runs a subclass's translateAllString at most once per instance, however often translate is
 * called.
 */
using UnityEngine;

public class LocalStringContainingData
{
    bool translated = false;
    public void translate()
    {
        if (translated == false)
        {
            translateAllString();
            translated = true;
        }
    }
    protected virtual void translateAllString()
    {
    }

}
