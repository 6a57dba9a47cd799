/*
 * Holds a nested enum that tells global coordinate space from local.
 */
using UnityEngine;

public class CoordinatesSpaceTypeEnum
{
	public enum Space
	{
		Global,
		Local
	}
}
