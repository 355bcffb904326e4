/*
 * Shows recent log lines in an on-screen label, toggled with Left Ctrl, Left Shift and D; Log
 * ignores lines while the panel is disabled.
 */
using System.Collections.Generic;
using UnityEngine;

public class DebugPanel : SceneSingleton<DebugPanel>
{
	public UIPanel panel;
	public UILabel label;
	public UISprite sprite;

	public string debugText;
	public int count;

	void Update()
	{
		if (Input.GetKey(KeyCode.LeftControl) && Input.GetKey(KeyCode.LeftShift) && Input.GetKeyUp(KeyCode.D))
		{
			panel.enabled = !panel.enabled;
		}
	}

	public void Log(string str)
	{
		if (panel.enabled == true)
		{
			debugText += string.Format("\n{0}", str);
			count++;

			// From the 32nd line on, each new line drops the oldest one, keeping 31 visible.
			if (count > 31)
			{
				//第一個斷行的位置
				int pos = debugText.IndexOf('\n');

				//用以移除第一行的所有字母
				debugText = debugText.Remove(0, (pos + 1));
			}

			label.text = debugText;
		}
	}
}
