/*
 * Forwards messages to Unity's Debug.Log only while the static isDebug flag is true.
 */
using UnityEngine;

public class LogSystem { 
	public LogSystem() {}
	public static  bool isDebug=true;
	public static void Log(string msg){
		if(isDebug){
			Debug.Log(msg);
		}
	}
}
