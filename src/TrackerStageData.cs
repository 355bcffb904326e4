/*
 * Keeps per-stage attempt counters and first-try and first-success dates as seven pipe-separated
 * fields; parsing reads them by position in the order ToString writes them.
 */
using System;
using UnityEngine;

public class TrackerStageData {

	public int		cur_success_cnt;
	public int		cur_fail_cnt;
	public int		cur_fail_cnt_before_success;			// 스테이지를 깨기 위해 실패한 횟수 ( 마지막 성공까지 쌓는중, (성공하거나 실패하면 리셋)
	public int		total_success_cnt;
	public int		total_fail_cnt;
	public DateTime		first_try_date;						// 최초로 시도한 날짜
	public DateTime		first_success_date;

	public TrackerStageData() {
		cur_success_cnt = 0;
		cur_fail_cnt = 0;
		cur_fail_cnt_before_success = 0;
		total_success_cnt = 0;
		total_fail_cnt = 0;
		// Both dates start at construction time, so first_success_date holds a time even before
		// any success.
		first_try_date = DateTime.Now;
		first_success_date = DateTime.Now;
	}

	public bool SetTrackerStageData( string data ) {
		string[] s = data.Split('|');
		// Under seven fields returns false with nothing changed; a bad number or date throws after
		// earlier fields were already assigned.
		if( s.Length < 7 ) return false;

		cur_success_cnt = Convert.ToInt32( s[0] );
		cur_fail_cnt = Convert.ToInt32( s[1] );
		cur_fail_cnt_before_success = Convert.ToInt32 ( s[2] );
		total_success_cnt = Convert.ToInt32( s[3] );
		total_fail_cnt = Convert.ToInt32( s[4] );
		first_try_date = DateTime.ParseExact( s[5], "yyyy.MM.dd HH:mm:ss", null );
		first_success_date = DateTime.ParseExact( s[6], "yyyy.MM.dd HH:mm:ss", null );

		return true;
	}

	public override string ToString() {
		return	cur_success_cnt.ToString() + "|" +
				cur_fail_cnt.ToString() + "|" +
				cur_fail_cnt_before_success.ToString() + "|" +
				total_success_cnt.ToString() + "|" +
				total_fail_cnt.ToString() + "|" +
				first_try_date.ToString( "yyyy.MM.dd HH:mm:ss" ) + "|" +
				first_success_date.ToString( "yyyy.MM.dd HH:mm:ss" );
	}
}
