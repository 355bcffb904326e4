/*
 * Keeps a server clock for the canvas build. setServerTime reads a millisecond timestamp from a
 * server reply, stores it in several forms and seeds a seconds counter that Update advances every
 * frame by Time.deltaTime. On canvas builds serverTime returns that counter; on other builds it
 * returns the local clock in seconds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class ServerTimeManager : Singleton<ServerTimeManager>
{
	private double serverdt;
	private bool isServerTimeSet;

	public const double lifeRecoverTime = 1800;

	public double receivedServerTime;
	public long receivedServerTimeLong;
	public string receivedServerTimeStr;
	public string clientTimeStr;
	public DateTime serverDateTime;

	public void setServerTime(Dictionary<string, object> paramsFromServer)
	{
		object time = null;
		// The "time" key is preferred, and "servertime" is read only when "time" is absent. With
		// neither key nothing changes, and the counter stays stopped.
		if(paramsFromServer.ContainsKey ("time")) 
		{
			time = paramsFromServer["time"];
		}
		else if(paramsFromServer.ContainsKey ("servertime")) 
		{
			time = paramsFromServer["servertime"];
		}
		if (time != null)
		{
			receivedServerTime = Convert.ToDouble(time);
			receivedServerTimeLong = Convert.ToInt64(time);
			// Values are milliseconds. For example, 1500000000123 gives 1500000000 whole seconds
			// here, while serverdt keeps the fraction as 1500000000.123.
			serverDateTime = FromUnixTime(receivedServerTimeLong / 1000);
			receivedServerTimeStr = serverDateTime.ToString();
			
			clientTimeStr = DateTime.Now.ToString();
			
			serverdt = receivedServerTime / 1000;
			isServerTimeSet = true;
		}
	}

	public double serverTime
	{
		get
		{
			if ( Utility.IS_CANVAS_VERSION )
			{
				return serverdt;	
			}

			// These are seconds counted from DateTime's tick origin, not from the Unix epoch.
			var nowTick = new TimeSpan (System.DateTime.Now.Ticks);
			double millis = nowTick.TotalMilliseconds;
			return millis / 1000;

		}
	}

	void Awake ()
	{
		isServerTimeSet = false;
		serverdt = 0;
	}

	void Start ()
	{
	}

	void Update()
	{
		if(isServerTimeSet)
		{
			serverdt += Time.deltaTime;
		}
	}

	public static DateTime FromUnixTime(long unixTime)
	{
		return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(unixTime);
	}
	
	public static long ToUnixTime(DateTime date)
	{
		DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
		return Convert.ToInt64((date - epoch).TotalSeconds);
	}
	
	public long TimeGapFromServer()
	{
		if ( Utility.IS_CANVAS_VERSION )
		{
			// The difference is in ticks of 100 nanoseconds; other builds always report a gap of
			// 0.
			return serverDateTime.Ticks - System.DateTime.Now.Ticks;
		}
		
		return 0;
	}
}
