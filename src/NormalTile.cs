/*
 * Labels the tile with its integer grid coordinates, such as (2,5), on start.
 */
using UnityEngine;

public class NormalTile : Tile
{
  void Start()
  {
    UILabel label = GetComponent<UILabel>();
    label.text = "(" + (int)coords.x + "," + (int)coords.y + ")";
  }
}
