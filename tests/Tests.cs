using UnityEngine;
using Xunit;

public static class Tests {
	
	public static void Near(Vector3 expected, Vector3 actual, float within = 0.001f){
		Assert.True(Vector3.Distance(expected, actual) < within, actual + " is not near " + expected);
	}
}
