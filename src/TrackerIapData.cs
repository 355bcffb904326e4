/*
 * Keeps purchase history for one sku as a pipe-separated line: sku, buy count, first and last
 * purchase dates.
 */
using System;
using UnityEngine;

public class TrackerIapData {

	public string	sku;
	public int		total_buy_cnt;
	public DateTime	first_buy_date;						// 최초로 구매한 날짜
	public DateTime last_buy_date;						// 가장 최근에 구매한 날짜

	public TrackerIapData() {
		sku = string.Empty;
		total_buy_cnt = 0;
		first_buy_date = DateTime.Now;
		last_buy_date = DateTime.Now;
	}

	/// <summary>
	/// Returns false under four fields and ignores extras; a malformed count or date throws, so
	/// input must follow the ToString format.
	/// </summary>
	public bool SetTrackerIapData( string data ) {
		string[] s = data.Split('|');
		if( s.Length < 4 ) return false;
		
		sku = s[0];
		total_buy_cnt = Convert.ToInt32( s[1] );
		first_buy_date = DateTime.ParseExact( s[2], "yyyy.MM.dd HH:mm:ss", null );
		last_buy_date = DateTime.ParseExact( s[3], "yyyy.MM.dd HH:mm:ss", null );
		return true;
	}

	public override string ToString() {
		return	sku + "|" +
				total_buy_cnt.ToString() + "|" +
				first_buy_date.ToString( "yyyy.MM.dd HH:mm:ss") + "|" +
				last_buy_date.ToString( "yyyy.MM.dd HH:mm:ss");
	}
}
