using UnityEngine;
using System;

public class Timer : MonoBehaviour {
  static float _deltaTime;
  static DateTime startTime;
  static float lastFrameEnd = 0;
  // Use this for initialization
  void Start () {
    Reset();
  }
	
  void LateUpdate() {
	   TimeSpan timeElapsed = DateTime.Now.Subtract(startTime);
       // One tick is 100 ns, so 15,000,000 ticks is 1.5 s.
       float timeElapsedAsSeconds = timeElapsed.Ticks / (float)TimeSpan.TicksPerSecond; // Ticks are 100 nano secinds eac
       // This is wall-clock time between LateUpdates, not scaled game time.
       _deltaTime = timeElapsedAsSeconds - lastFrameEnd;
       lastFrameEnd = timeElapsedAsSeconds;
    }
  public static void Reset(){
   startTime = DateTime.Now;
   lastFrameEnd = 0;
  }
  public static float ElapsedSeconds(){
    TimeSpan timeElapsed = DateTime.Now.Subtract(startTime);
    return (timeElapsed.Ticks / (float)TimeSpan.TicksPerSecond);
 }
 
 public static float deltaTime 
    {
        get {
            return _deltaTime;
        }
    }
    
}
