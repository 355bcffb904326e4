/*
 * Static lookup from a block-set key to a list of TicketRatioData entries, each pairing a string
 * with an integer. Get returns the stored list itself for a known key, or logs an error and
 * returns null; ContainsKey checks without logging.
 */
using System.Collections.Generic;
using UnityEngine;

public class RatioBlockSet
{
  public static Dictionary<string, List<TicketRatioData<string>>> dict = new Dictionary<string, List<TicketRatioData<string>>>()
  {
    {
      "Tutorial_02_D", new List<TicketRatioData<string>>()
      {
	TicketRatioData<string>.Init("N",1),
	TicketRatioData<string>.Init("I",5),
      }
    },
  };

  public static List<TicketRatioData<string>> Get(string key)
  {
    if(dict.ContainsKey(key) == true)
    {
      return dict[key];
    }
    else
    {
      Debug.LogError("BlockSet 에 해당 블럭의 key 가 없음 - " + key);
      return null;
    }
  }
  
  public static bool ContainsKey(string key)
  {
    return dict.ContainsKey(key);
  }
}
