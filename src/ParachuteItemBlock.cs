/*
 * An ItemBlock subtype that adds no members of its own.
 */
using UnityEngine;

public class ParachuteItemBlock : ItemBlock
{
}
