/*
 * Lazily created singleton logger. Its static Normal, Warning and Error methods forward to
 * instance methods, which write to the Unity console only when the matching flag is set. All three
 * flags start false, so nothing is logged until code sets them on the instance returned by
 * _singleton.
 */
using UnityEngine;



// GCLog
public class CGLog
{   
    private static CGLog singletonInstance = null;

    public bool logging;
    public bool loggingWarning;
    public bool loggingError;

	public CGLog()
	{
        logging = false;
        loggingWarning = false;
        loggingError = false;
	}

    public static CGLog _singleton
	{
        get {
            if (singletonInstance == null ) {
                singletonInstance = new CGLog();
                if (singletonInstance == null) {
                    Debug.LogWarning( "CANNOT MAKE SINGLETON" );
                }
            }
            return singletonInstance;
        }
	}
	
	// static
	public static void Normal( object _message )
	{
		_singleton._normalLog( _message );
	}
	
	// Output Log
	public void _normalLog( object _message )
	{
        // While logging is false, messages are dropped instead of reaching Debug.Log.
        if ( logging ) {
            Debug.Log( _message );
        }
	}
	
	// static
	public static void Warning( object _message )
	{
		_singleton._warningLog( _message );
	}
	
	// Output Log
	public void _warningLog( object _message )
	{	
        if ( loggingWarning ) {
            Debug.LogWarning( _message );
        }
	}
	
	// static
	public static void Error( object _message )
	{
		_singleton._errorLog( _message );
	}
	
	// Output Log
	public void _errorLog( object _message )
	{	
        if ( loggingError ) {
            Debug.LogError( _message );	
        }
	}

}
