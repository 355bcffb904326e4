/*
 * Pairs a target tile with a coroutine taking one object argument.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class MoveTargetData {
    public Tile moveTarget;
    public Func<IEnumerator, System.Object> func;
}
