/*
 * Reports SharpUnit results to the Unity console: a warning when there is no result, otherwise the
 * summary, and each failure as an error prefixed by a TestException's description.
 */
using UnityEngine;
using SharpUnit;

public class Unity3D_TestReporter : TestReporter {
	protected override void LogSummary()
	{
		if(Result == null)
		{
			Debug.LogWarning("No test results to report, did you add tests to the test suite?");
			return;
		}
		
		Debug.Log(Result.GetSummary());
	}
	
	protected override void LogFailure(System.Exception error)
	{
		if(error == null)
			return;
		
		string message = string.Empty;
		if(typeof(TestException) == error.GetType())
		{
			TestException testException = error as TestException;
			message = testException.Description;
		}
		
		Debug.LogError(message + "\n" + error);
	}
}
