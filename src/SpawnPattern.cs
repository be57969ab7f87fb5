/*
 * String names for spawn patterns; PATTERNS holds only RANDOM and SPIRAL_FREE of the four.
 */
using UnityEngine;

public class SpawnPattern {

	public static string[] PATTERNS = new string[]{
		RANDOM,
		SPIRAL_FREE
	};

	public const string RANDOM = "random";
	public const string SPIRAL_FREE = "spiral_free";
	public const string SPIRAL_SMALL = "spiral_small";
	public const string STAIR_BACK = "stair_back";
}
