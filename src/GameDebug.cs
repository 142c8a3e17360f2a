/*
 * Holds one global static flag, enableMap, which starts out true.
 */
using UnityEngine;

public class GameDebug 
{
	public static bool enableMap = true ;
}
