/*
 * Holds a list of float values as an object's saved state.
 */
using UnityEngine;
using System.Collections.Generic;

public class ObjectState {
	public List<float> state = new List<float>();
}
