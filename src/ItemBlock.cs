/*
 * A block subclass that adds nothing to Block.
 */
using UnityEngine;

public class ItemBlock : Block 
{
	public ItemBlock() {
	}
}
